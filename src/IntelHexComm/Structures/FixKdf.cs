/*
 * Builds default KDF blocks as byte arrays. Each property creates a new struct, fills its
 * identifying fields, computes the checksum last and serializes the struct, so every call returns
 * a new buffer. The character-set and text properties return empty arrays.
 */
using EspaProgWin.KdfInterpreter;
using Sylelia;

namespace IntelHexComm.Structures
{
    /// <summary>
    /// Vorgabe-Blöcke der KDF, auf die die Protokolle ihre Einstellungen setzen
    /// </summary>
    public static class FixKdf
    {
        /// <summary>
        /// Leerer Kopf (ohne Datenfelder)
        /// </summary>
        public static byte[] TKDHeader
        {
            get
            {
                Kdf.TKDHeader header = Utils.create_struct<Kdf.TKDHeader>();
                // Len holds the size of the header struct itself.
                header.fixInfo.Len = (ushort)Utils.size_of<Kdf.TKDHeader>.Size;
                // Each of the eight characters of the literal is cast to a byte and stored in
                // Ident.
                for (int i = 0; i < 8; i++)
                    header.fixInfo.Ident[i] = (byte)"FATNTKDF"[i];
                header.fixInfo.VersionX = (byte)Kdf.Version.X;
                header.fixInfo.VersionY = (byte)Kdf.Version.Y;
                // The checksum is computed after every other field is set; changing a field
                // afterwards would make it not match.
                header.CheckSum = KdfHelper.CalcChecksum<Kdf.TKDHeader>(header);
                return Utils.struct_to_buffer(ref header);
            }
        }

        /// <summary>
        /// Ein allgemeiner Datensatz 'S' ohne Einstellungen
        /// </summary>
        public static byte[] TKDAllgemein
        {
            get
            {
                Kdf.TKDAllgemein allgemein = Utils.create_struct<Kdf.TKDAllgemein>();
                allgemein.Ident = (byte)Kdf.ALLGEMIDENT;
                // The record gets number 1 and no settings; protocol providers set their own
                // values on top of this record.
                allgemein.Nummer = 1;
                allgemein.CheckSum = KdfHelper.CalcChecksum<Kdf.TKDAllgemein>(allgemein);
                return Utils.struct_to_buffer(ref allgemein);
            }
        }

        public static byte[] TKDCharSet
        {
            get { return new byte[0]; }
        }

        public static byte[] TKDSysTextNl
        {
            get { return new byte[0]; }
        }

        public static byte[] TKDSysTextFR_CH
        {
            get { return new byte[0]; }
        }

        public static byte[] TKDCodeTextNl
        {
            get { return new byte[0]; }
        }

        public static byte[] TKDCodeTextFR_CH
        {
            get { return new byte[0]; }
        }
    }
}
