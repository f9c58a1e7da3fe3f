/*
 * Describes the binary layout of a versioned record file. It holds one-character record idents,
 * length and flag constants, a header with a table of field descriptors, one packed struct per
 * record kind, and a byte checksum. Every struct uses sequential layout with Pack = 1, so
 * marshaling writes its fields back to back with no padding, and field order is byte order. The
 * record structs that implement IKdfRecord share one way to set Nummer and CheckSum. CalcChecksum
 * turns a byte range or a serialized struct into the byte that brings the byte sum to zero modulo
 * 256.
 */
using System;
using System.Runtime.InteropServices;

namespace IntelHexComm.Structures
{
    public static class Kdf_1_0
    {


        #region Maximale Anzahl an Feldern
        /// <summary>
        /// Sets the length of the header's descriptor table. TKDHeader.df is marshaled as exactly
        /// this many datafield entries, so each step in this value changes the header size by 9
        /// bytes.
        /// </summary>
        public const int DATAFIELDNUM = 23;
        #endregion


        #region Idents
        // Allgemein 1. Versionsstufe
        public const char ALLGEMIDENT = 'S';
        /// <summary>
        /// The ident constants are char, but every record's Ident field is a byte, so storing one
        /// needs an explicit cast such as (byte)SIOIDENT. All the letters shown here fit in one
        /// byte.
        /// </summary>
        public const char SIOIDENT = 'R';
        // ESPA-URM3 Protokoll 1. Versionsstufe
        public const char ESPAREGELIDENT = 'H';
        public const char ESPAAUSNAHMEIDENT = 'J';
        public const char ESPAKONFIGIDENT = 'K';
        public const char ESPAPAGERIDENT = 'L';
        public const char ESPAPAGERGRPIDENT = 'M';
        public const char ESPARELATIONREGELIDENT = 'N';
        public const char ESPARELATIONAUSNAHMEIDENT = 'B';
        public const char ESPARELATIONPAGERGRPIDENT = 'E';
        public const char ESPATEXTTRIGGERIDENT = 'F';
        public const char ESPARELATIONREGELTRIGGERIDENT = 'Q';
        public const char ESPARELATIONAUSNAHMETRIGGERIDENT = 'W';
        public const char UNICODEKONVIDENT = 'Y';
        #endregion


        #region Längendefinitionen
        // ESPA-URM3 Protokoll
        public const int REGELTXTLEN = 40;
        /// <summary>
        /// Arrays sized from these lengths add one element, so REGELTXTLEN gives 41 entries and
        /// PAGERNAMELEN gives 33.
        /// </summary>
        public const int REGELNAMELEN = 32;
        // Eventart
        public const int EVENTART_KOMMEND = 0;
        public const int EVENTART_GEHEND = 1;
        public const int EVENTART_BEIDE = 2;
        // Pager
        public const int PAGERNAMELEN = 32;
        public const int PAGERTELNOLEN = 32;
        // Espa-Konfig
        public const int ESPAKONFIG_OHNE_CODE = 1;
        public const int ESPAKONFIG_OHNE_GRPMLD = 2;
        public const int ESPAKONFIG_UEBERWACHUNG = 4;
        public const int ESPAKONFIG_RESERVE = 8;
        public const int ESPAKONFIG_OHNE_ACK = 0x10;
        public const int ESPAKONFIG_WARTE_BMZTEXT = 0x20;
        #endregion



        #region Definition: Kdatei Headersatz
        public enum Version
        {
            X = 1,
            Y = 0
        }

        #region Datenfeld mit den Informationen über die Parameter im Headersatz
        /// <summary>
        /// With Pack = 1 each descriptor is 1 + 2 + 2 + 4 = 9 bytes. There is no padding before
        /// FieldNum or Adr, so offsets are Ident 0, FieldNum 1, Len 3 and Adr 5.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct datafield
        {
            public byte Ident;
            public ushort FieldNum;
            public ushort Len;
            public uint Adr;
        }
        #endregion

        #region ECO-KDF-Header
        /// <summary>
        /// The marshaled size is 2 + 9 + 4 single bytes + 23 × 9 + 1 = 223 bytes. Len comes first,
        /// and CheckSum is the last byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDHeader
        {
            public UInt16 Len;
            /// <summary>
            /// When marshaling, a ByValArray field must hold an array of exactly SizeConst
            /// elements, here 9. An array of a different length makes the marshaler throw instead
            /// of truncating or padding.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] Ident;
            public byte VersionY;
            public byte VersionX;
            public byte FieldNum;
            public byte Reserve;
            /// <summary>
            /// This must be a datafield[] of DATAFIELDNUM (23) entries to marshal. FieldNum is a
            /// separate byte, so the table always takes 207 bytes, however many entries are in use.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DATAFIELDNUM)]
            public datafield[] df;
            public byte CheckSum;
        }

        #endregion

        #endregion


        #region Definition: Kdateisätze
        #region Kdf Typ 'S' Allgemein 1. Version
        /// <summary>
        /// Packed size is 75 bytes, with CheckSum at offset 74. This struct and TKDSio do not
        /// implement IKdfRecord, so their Nummer and CheckSum fields are assigned directly rather
        /// than through the interface.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDAllgemein
        {
            public byte Ident;
            public UInt16 Nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] ICDeep;
            public UInt16 IMTAddress;
            public UInt16 SIObaud;
            public byte SIOparity;
            public byte Protocol;
            public byte IMTCtrl;
            public byte PermLEDNr;
            public byte ClassNr;
            public byte CodeNr;
            public UInt16 EventNr;
            public byte PermLEDCtrl;
            public byte ErrSumRel;
            public byte ErrInterface;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] Sys;
            public byte Printer;
            public UInt16 ExtendWord;
            public byte IFAMadr;
            public byte IntEventLatches;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] IntEventMask;
            public byte lkgdisp;
            public byte LEDintensity;
            public byte SelfChkLen;
            public byte Impuls;
            public byte SIOProtChk;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] dummy;
            public UInt16 DisplayProtokollOption;
            public byte Zentralenoffset;
            public byte Zentralennummer;
            public UInt32 FbfOption;
            public byte CheckSum;
        };

        #endregion

        #region Kdf Typ 'R' SIO 1. Version
        /// <summary>
        /// Packed size is 1 + 2 + 1 + 4 + 4 single bytes + 4 + 4 + 1 = 21 bytes. Baud is a full
        /// UInt32 here, while TKDAllgemein keeps SIObaud as a UInt16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDSio
        {
            public byte Ident;
            public UInt16 Nummer;
            public byte Protokoll;
            public UInt32 Baud;
            public byte DatenBits;
            public byte Paritaet;
            public byte StopBits;
            public byte Handshake;
            public UInt32 Option1;
            public UInt32 Option2;
            public byte CheckSum;
        };
        #endregion
        #endregion

        /// <summary>
        /// Lets code number and seal any implementing record without knowing its type. Because the
        /// implementers are structs, calling these methods through an IKdfRecord variable changes a
        /// boxed copy. The caller's original struct variable keeps its old Nummer and CheckSum
        /// unless the boxed copy is unboxed back.
        /// </summary>
        public interface IKdfRecord
        {
            void SetNummer(UInt16 _nummer);
            UInt16 GetNummer();
            void SetChecksum(byte _checksum);
        }


        #region individuelle Bausteine für Regelinformationen, wird von mehreren Satztypen genutzt
        #region Melderobjektinformationen
        /// <summary>
        /// Kdf Unterstruktur: Informationen eines Melderobjektes
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ObjektInfo
        {
            /// <summary>
            /// Melderadresse
            /// </summary>
            public UInt16 melder;
            /// <summary>
            /// Melder-ID
            /// </summary>
            public UInt32 gruppe;
            /// <summary>
            /// IsaOnline-Meldertypkompatibilität: Meldertyp
            /// </summary>
            public UInt16 typ;
            /// <summary>
            /// Zentralennummer: 0=lokale Zentrale
            /// </summary>
            public byte zentrale;
        }
        #endregion

        #region Regelinformation
        /// <summary>
        /// Kdf Unterstruktur: Informationen einer Regel
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RegelInfo
        {
            /// <summary>
            /// ESPA-Code
            /// </summary>
            public byte Code;
            /// <summary>
            /// Informationen über das von adressierte Melderobjekt
            /// </summary>
            public ObjektInfo ObjVon;
            /// <summary>
            /// Informationen über das bis adressierte Melderobjekt
            /// </summary>
            public ObjektInfo ObjBis;
            /// <summary>
            /// Ereignisart kommend, gehend, beide
            /// </summary>
            public byte EventArt;
            /// <summary>
            /// Eigentext: 0 = Standardtext wird generiert;1 = Eigentext wird gesendet
            /// </summary>
            public byte EigenText;
            /// <summary>
            /// Text aus alphanumerischen Zeichen und ggf. Steuerzeichen
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
            public byte[] Text;
            /// <summary>
            /// Anzahl der Telegrammw. 0 = unbegrenzt wiederholen. &lt;> 0 Anzahl Wiederholungen
            /// </summary>
            public byte TxCount;
            /// <summary>
            /// Überwachungsmodus: 0 = kein BLEEP; 1 = BLEEP ohne ACK 2 = BLEEP mit ACK;  
            /// </summary>
            public byte BleepMode;
            /// <summary>
            /// Name der Regel als Zeichen aus einem geshifteten 16 Bit Code (UNICODE)
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public UInt16[] Name;

            /// <summary>
            /// Holds 41 UInt16 elements (82 bytes) beside the 41-byte Text. Text, Name and
            /// OriginalText use literal sizes, so changing REGELTXTLEN or REGELNAMELEN does not
            /// resize them. The whole RegelInfo packs to 1 + 9 + 9 + 1 + 1 + 41 + 1 + 1 + 66 + 82 =
            /// 212 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
            public UInt16[] OriginalText;
        }
        #endregion
        #endregion



        #region Kdf Typ 'H' Regel
        /// <summary>
        /// Kdf SPA-Regel
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaRegel : IKdfRecord
        {
            /// <summary>
            /// Packed size is 1 + 2 + 212 + 4 + 1 = 220 bytes, so CheckSum sits at offset 219.
            /// </summary>
            public byte Ident;
            public UInt16 Nummer;
            public RegelInfo Info;
            public UInt32 Reserve;
            public byte CheckSum;


            #region IKdfRecord Member

            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }

            public UInt16 GetNummer()
            {
                return Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            #endregion
        };
        #endregion

        #region Kdf Typ 'J' Ausnahme
        /// <summary>
        /// Kdf SPA-Ausnahme
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaAusnahme : IKdfRecord
        {
            /// <summary>
            /// The layout matches TKDEspaRegel except for the two-byte RegelIndex after Nummer.
            /// That field moves Info and everything after it 2 bytes further, giving 222 bytes in
            /// total.
            /// </summary>
            public byte Ident;
            public UInt16 Nummer;
            public UInt16 RegelIndex;
            public RegelInfo Info;
            public UInt32 Reserve;
            public byte CheckSum;

            #region IKdfRecord Member

            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }

            public UInt16 GetNummer()
            {
                return Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            #endregion
        };
        #endregion

        #region Kdf Typ 'L' ESPA-Pager
        /// <summary>
        /// Kdf ESPA-Pager
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaPager : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            /// <summary>
            /// Name has 33 UInt16 elements (66 bytes) and TelNo has 33 bytes. With MaxPrio, Reserve
            /// and CheckSum the record packs to 1 + 2 + 66 + 33 + 1 + 4 + 1 = 108 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERNAMELEN + 1)]
            public UInt16[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERTELNOLEN + 1)]
            public byte[] TelNo;
            public byte MaxPrio;
            public UInt32 Reserve;
            public byte CheckSum;
            #region IKdfRecord Member

            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }

            public UInt16 GetNummer()
            {
                return Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            #endregion
        };

        #region Kdf Typ 'M' ESPA-Pagergruppe
        /// <summary>
        /// Kdf ESPA-Pager
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaPagerGrp : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            /// <summary>
            /// This is the same 33-element UInt16 name as TKDEspaPager, but without TelNo and
            /// MaxPrio, so the record packs to 74 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERNAMELEN + 1)]
            public UInt16[] Name;
            public UInt32 Reserve;
            public byte CheckSum;
            #region IKdfRecord Member
            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }
            public UInt16 GetNummer()
            {
                return Nummer;
            }
            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            #endregion
        };
        #endregion

        #region Kdf Typ 'N' ESPA -Pager-Regelrelation
        /// <summary>
        /// Kdf ESPA-Pager
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDPagerRelation : IKdfRecord
        {
            /// <summary>
            /// This record packs to 9 bytes. PagerIstGrp is a byte rather than a bool, so it
            /// marshals as exactly one byte.
            /// </summary>
            public byte Ident;
            public UInt16 Nummer;
            public UInt16 Index;
            public UInt16 Pager;
            public byte PagerIstGrp;
            public byte CheckSum;
            #region IKdfRecord Member
            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }
            public UInt16 GetNummer()
            {
                return Nummer;
            }
            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            #endregion
        };
        #endregion

        #region Kdf Typ 'E' ESPA -Pager-Gruppe-Zuordnung
        /// <summary>
        /// Kdf ESPA-Pager
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDPagerGrpZuPager : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            public UInt16 PagerGruppe;
            public UInt16 Pager;
            public byte CheckSum;
            #region IKdfRecord Member
            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }
            public UInt16 GetNummer()
            {
                return Nummer;
            }
            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            #endregion
        };
        #endregion
        #endregion
        #region Kdf Typ 'K' ESPA-Konfiguration
        /// <summary>
        /// Kdf SPA-Konfiguration
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaKonfig : IKdfRecord
        {
            /// <summary>
            /// Flags is 16 bits wide, and the record packs to 1 + 2 + 2 + 1 + 1 + 2 + 2 + 4 + 1 =
            /// 16 bytes.
            /// </summary>
            public byte Ident;
            public UInt16 Nummer;
            public UInt16 Flags;
            public byte EspaAdr;
            public byte EigenAdr;
            public UInt16 MsgPause;
            public UInt16 TextWartezeit;
            public UInt32 Reserve;
            public byte CheckSum;

            #region IKdfRecord Member
            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }
            public UInt16 GetNummer()
            {
                return Nummer;
            }
            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            #endregion
        };
        #endregion

        #region Kdf Typ 'F' ESPA-Texttriggersatz
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDTextTrigger : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            public byte Option;
            public byte Start;
            public byte Length;
            /// <summary>
            /// Unlike RegelInfo, these arrays take their size from REGELTXTLEN + 1 = 41. The record
            /// packs to 1 + 2 + 3 + 41 + 82 + 1 = 130 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN+1)]
            public byte[] Text;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN+1)]
            public UInt16[] OriginalText;
            public byte CheckSum;
            #region IKdfRecord Member
            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }
            public UInt16 GetNummer()
            {
                return Nummer;
            }
            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            #endregion
        };
        #endregion

        #region Kdf Typ 'Q' ESPA-Regel-Texttriggersatz-Relation
        /// <summary>
        /// Kdf SPA-Regel-Triggersatzrelation
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDTriggerRelation : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            public UInt16 RegelIndex;
            public UInt16 TriggerIndex;
            public byte CheckSum;

            #region IKdfRecord Member

            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }

            public UInt16 GetNummer()
            {
                return Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            #endregion
        };
        #endregion

        #region Kdf Typ 'Y' ESPA-UNICODEKonvXref
        /// <summary>
        /// Kdf ESPA-Unicode Konvertierungsliste
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDUnicodeKonvert : IKdfRecord
        {
            public byte Ident;
            public UInt16 Nummer;
            /// <summary>
            /// Unicode is four bytes wide and AsciiCode is one byte, so each record maps one 32-bit
            /// value to one byte and packs to 9 bytes.
            /// </summary>
            public UInt32 Unicode;
            public byte AsciiCode;
            public byte CheckSum;

            #region IKdfRecord Member

            public void SetNummer(UInt16 _nummer)
            {
                this.Nummer = _nummer;
            }

            public UInt16 GetNummer()
            {
                return Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            #endregion
        };
        #endregion

        /// <summary>
        /// Adds the first _length bytes and returns the two's complement of the sum's low byte, so
        /// the summed bytes plus the result total 0 modulo 256. For example, bytes 0x10 and 0x20
        /// sum to 0x30, the result is 0xD0, and 0x30 + 0xD0 = 0x100, whose low byte is 0.
        /// </summary>
        public static byte CalcChecksum(byte[] _buffer, int _length)
        {
            uint csum = 0;
            // With _length 0 the loop never runs and the result is 0, even for a null buffer. A
            // _length larger than the buffer throws IndexOutOfRangeException partway through.
            for (int i = 0; i < _length; i++)
            {
                // Only the low eight bits of csum reach the result, so wrapping of the uint sum
                // does not change the checksum.
                csum += _buffer[i];
            }
            // The subtraction is done in uint and then cast to byte, keeping the low byte. For
            // example, 0 - 0x30 gives 0xFFFFFFD0, which becomes 0xD0. A sum of 0x100 gives 0x00.
            return (byte)(0 - csum);
        }



        /// <summary>
        /// Serializes the struct and checksums the whole resulting buffer. It reads every byte the
        /// buffer holds and does not skip a trailing CheckSum field. If that field is part of the
        /// buffer, its current value enters the sum, so the result only zeroes the record's byte
        /// sum when CheckSum held 0 beforehand.
        /// </summary>
        public static byte CalcChecksum<T>(T _kdfSatz) where T : struct
        {
            // The struct parameter is already a copy of the caller's value. Passing it by ref lets
            // the serializer read it without another copy and leaves the caller's struct
            // unchanged.
            byte[] buffer = Sylelia.Utils.struct_to_buffer<T>(ref _kdfSatz);
            // Uses buffer.Length rather than a size worked out from T, so the checksum covers
            // exactly the bytes the serializer produced.
            return Kdf_1_0.CalcChecksum(buffer, buffer.Length);

        }
    }


}
