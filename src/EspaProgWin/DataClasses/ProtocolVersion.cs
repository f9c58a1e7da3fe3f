/*
 * Names the byte codes of the output protocols, each one equal to its Kdf constant, so code can
 * compare a stored protocol code against a name instead of a raw number.
 */
using IntelHexComm.Structures;

namespace EspaProgWin.DataClasses
{
    /// <summary>
    /// Codes der Ausgabeprotokolle (TKDEspaKonfig.Protocol)
    /// </summary>
    public static class ProtocolVersion
    {
        public const byte Version444 = Kdf.SIOPROT_ESPA;
        public const byte Version_ESPAX = Kdf.SIOPROT_ESPA_X;
        public const byte Version_CSDL = Kdf.SIOPROT_CSDL;
        public const byte Version_MODEM = Kdf.SIOPROT_MODEM_PRINTER;
        public const byte Version_SMS = Kdf.SIOPROT_SMS;
        public const byte Version_MAIL = Kdf.SIOPROT_SMTP_MAIL;
        public const byte Version_SOS_Access_II = Kdf.SIOPROT_SOS_ACCESS;
    }
}
