/*
 * Defines the binary layouts, identifier letters and numeric codes for a configuration image built
 * from packed records. Each record begins with a one-byte Ident and a two-byte Nummer and ends
 * with a one-byte CheckSum. Pack = 1 puts fields back to back with no padding, and each ByValArray
 * field counts at its SizeConst elements. Most records report that marshalled size through
 * IKdfRecord.GetSize, but the value container counts its actual data array instead. A header
 * combines a fixed info block, a table of DATAFIELDNUM data-field descriptors and its own
 * checksum.
 */
using System;
using System.Runtime.InteropServices;

namespace IntelHexComm.Structures
{
    public static class Kdf
    {
        /// <summary>
        /// Sets the length of TKDHeader.df. Each packed datafield takes 9 bytes, so 27 entries take
        /// 243 bytes and the whole header takes 15 + 243 + 1 = 259 bytes. Every entry added or
        /// removed here changes the header size by 9 bytes.
        /// </summary>
        public const int DATAFIELDNUM = 27;

        //Identifier
        public const char ALLGEMIDENT = 'S';
        /// <summary>
        /// The record Ident fields are bytes, so these char letters need an explicit cast to byte
        /// when stored. Every letter here is ASCII and fits in one byte.
        /// </summary>
        public const char CODEIDENT = 'C';
        public const char CODETEXTIDENT = 'X';
        public const char CHARSETIDENT = 'Z';
        public const char SIOIDENT = 'R';
        public const char TEXTIDENT = 'T';
        public const char SYSTEXTIDENT = 'D';

        #region Espa Presentation
        /// <summary>
        /// None of these letters repeats any other identifier in this class, so each letter selects
        /// exactly one record kind.
        /// </summary>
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

        #region Headerlogic
        /// <summary>
        /// These are lowercase letters. 'b', 'd', 'e' and 'f' differ from 'B', 'D', 'E' and 'F'
        /// above only by case, so any comparison against an Ident must be case-sensitive.
        /// </summary>
        public const char OUTPUTSETTINGS_IDENT = 'o';
        public const char SETTINGSVALUE_IDENT = 'v';
        public const char SETTINGSTORULE_IDENT = 'b';
        public const char SETTINGSTOEXCLUSION_IDENT = 'd';
        public const char OUTPUTSETTINGS_NEW_IDENT = 'e';
        public const char VALUECONTAINER_IDENT = 'f';
        public const char SECONETTABLE_IDENT = 'g';
        #endregion

        //
        // SIO
        //
        public const int SIOPROT_ESPA = 1;
        /// <summary>
        /// The protocol codes are not contiguous: 7 to 9 are unused and BMZ stands apart at 128. A
        /// range check such as value &lt;= 14 would therefore reject BMZ.
        /// </summary>
        public const int SIOPROT_PCTAB = 2;
        public const int SIOPROT_FATMOBIL = 3;
        public const int SIOPROT_WIBOND_DISPLAY = 4;
        public const int SIOPROT_PRINTER = 5;
        public const int SIOPROT_ESPA_X = 6;
        public const int SIOPROT_CSDL = 10;
        public const int SIOPROT_MODEM_PRINTER = 11;
        public const int SIOPROT_SMS = 12;
        public const int SIOPROT_SMTP_MAIL = 13;
        public const int SIOPROT_SOS_ACCESS = 14;

        /// <summary>
        /// 128 is the top bit of a byte, so this code still fits in a byte field.
        /// </summary>
        public const int SIOPROT_BMZ = 128;

        //SIOPARITY
        public const int SIOPARITY_NONE = 0;
        /// <summary>
        /// The parity codes run 0 to 4 without gaps. The two codes limited to 9-bit frames follow
        /// the three ordinary modes.
        /// </summary>
        public const int SIOPARITY_ODD = 1;
        public const int SIOPARITY_EVEN = 2;
        public const int SIOPARITY_0 = 3;//(nur bei 9bit)
        public const int SIOPARITY_1 = 4;//(nur bei 9bit)

        //STOPBITS
        public const int STOPBITS_1 = 0;
        /// <summary>
        /// These are codes, not counts. Two stop bits is 2, but one stop bit is 0, and the value 1
        /// is not defined. Writing a plain stop-bit count of 1 would therefore match neither
        /// constant.
        /// </summary>
        public const int STOPBITS_2 = 2;

        //FLAGS
        public const int SIOFLAGS_USE_DIGIMODULE = 1;

        /// <summary>
        /// TKDSysText.Text is declared as SYSTXTLEN + 1, which gives 21 bytes.
        /// </summary>
        public const int SYSTXTLEN = 20;
        /// <summary>
        /// TKDText.Text uses this size without the extra element seen on the other text arrays, so
        /// it is exactly 40 bytes.
        /// </summary>
        public const int ELEMENT_TXTSIZE = 40;
        /// <summary>
        /// Each array sized REGELTXTLEN + 1 holds 41 elements. A byte array of that size takes 41
        /// bytes and a ushort array takes 82 bytes in the packed layout.
        /// </summary>
        public const int REGELTXTLEN = 40;
        /// <summary>
        /// RegelInfo.Name is declared as 33 ushort elements, which takes 66 bytes.
        /// </summary>
        public const int REGELNAMELEN = 32;

        /// <summary>
        /// These are plain codes, not bit flags. BEIDE is its own value 2 and not KOMMEND | GEHEND,
        /// because 0 | 1 = 1 equals GEHEND.
        /// </summary>
        public const int EVENTART_KOMMEND = 0;
        public const int EVENTART_GEHEND = 1;
        public const int EVENTART_BEIDE = 2;

        /// <summary>
        /// Pager and pager-group names are 33 ushort elements, so each name takes 66 bytes.
        /// </summary>
        public const int PAGERNAMELEN = 32;
        /// <summary>
        /// TelNo is a byte array of 65 elements, so unlike the ushort names it takes 65 bytes.
        /// </summary>
        public const int PAGERTELNOLEN = 64;

        #region Espa
        /// <summary>
        /// Each flag is a distinct power of two from 1 to 32, so flags combine with bitwise OR and
        /// are tested with AND. For example, OHNE_CODE | OHNE_ACK = 1 | 16 = 17.
        /// </summary>
        public const int ESPAKONFIG_OHNE_CODE = 1;
        public const int ESPAKONFIG_OHNE_GRPMLD = 2;
        public const int ESPAKONFIG_UEBERWACHUNG = 4;
        public const int ESPAKONFIG_RESERVE = 8;
        public const int ESPAKONFIG_OHNE_ACK = 16;
        public const int ESPAKONFIG_WARTE_BMZTEXT = 32;
        /// <summary>
        /// These are sizes of layout prefixes. For example, 139 equals the bytes of TKDEspaKonfig
        /// from Ident through ComTimeout (138) plus one. Marshal.SizeOf of the full struct is 1246.
        /// </summary>
        public const int SIZEOF_ESPAKONFIG_OHNE_TEXTRULE = 16;
        public const int SIZEOF_ESPAKONFIG_MIT_TEXTRULE = 139;
        public const int SIZEOF_ESPAKONFIG_OHNE_TIMEZONE = 139;
        public const int SIZEOF_ESPAKONFIG_MIT_TIMEZONE = 141;
        public const int SIZEOF_ESPAKONFIG_UPC_PROTOCOLS = 1007;
        public const int SIZEOF_ESPAKONFIG_REFRESH_TIME = 1011;
        public const int SIZEOF_ESPAKONFIG_APPEARANCE_TEXT = 1077;
        /// <summary>
        /// 1242 equals the bytes from Ident through EspaXPassword (1241) plus one. That is four
        /// less than the full struct size of 1246, which also counts the 4-byte Reserve.
        /// </summary>
        public const int SIZEOF_ESPAKONFIG_ESPA_X = 1242;
        #endregion Espa

        #region Outputsettings
        public const int OUTPUT_TXT_LEN = 65533;
        /// <summary>
        /// The appearance text arrays hold APPEARANCE_TEXT_LEN + 1 = 11 elements. The byte versions
        /// take 11 bytes and the ushort Original versions take 22 bytes.
        /// </summary>
        public const int APPEARANCE_TEXT_LEN = 10;
        /// <summary>
        /// The trigger codes run 1 to 8 and none is 0, so a zeroed byte matches no trigger code.
        /// </summary>
        public const int TEXTTRIGGER_CODE = 1;
        public const int TEXTTRIGGER_ADDRESS = 2;
        public const int TEXTTRIGGER_OBECTINFO = 3;
        public const int TEXTTRIGGER_ELEMENT = 4;
        public const int TEXTTRIGGER_EVENT = 5;
        public const int TEXTTRIGGER_PARENT = 6;
        public const int TEXTTRIGGER_GRANDPARENT = 7;
        public const int TEXTTRIGGER_TYPE = 8;
        #endregion

        /// <summary>
        /// The value 8 is a single bit (bit 3), so it is tested with a bitwise AND against an
        /// option word.
        /// </summary>
        public const int DPO_VORNULLEN_ANZEIGEN = 8;

        //
        // TKDSio
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDSio : IKdfRecord
        {
            /// <summary>
            /// With Pack = 1 the offsets are Ident 0, Nummer 1–2, Protokoll 3, Baud 4–7, DatenBits
            /// 8, Paritaet 9, StopBits 10, Handshake 11, Option1 12–15, Flags 16–19 and CheckSum
            /// 20, for 21 bytes in total.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public byte Protokoll;
            public uint Baud;
            public byte DatenBits;
            public byte Paritaet;
            public byte StopBits;
            public byte Handshake;
            public uint Option1;
            public uint Flags;
            public byte CheckSum;

            /// <summary>
            /// This changes only the struct instance it is called on. Calling it on a copy, such as
            /// a value read out of a list, leaves the stored record unchanged.
            /// </summary>
            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                // Marshal.SizeOf boxes this struct and measures its declared layout, not its field
                // contents, so the result here is always 21.
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDSysText
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDSysText : IKdfRecord
        {
            /// <summary>
            /// The packed size is 1 + 2 + 21 + 1 = 25 bytes.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = SYSTXTLEN+1)]
            public byte[] Text;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDText
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDText : IKdfRecord
        {
            /// <summary>
            /// The packed size is 56 bytes: 15 bytes from Ident through TxtIndex2, then the 40-byte
            /// Text, then CheckSum at offset 55.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public byte Code; 
            public ushort melder;
            public uint gruppe;
            public ushort typ;
            public byte zentrale;
            public byte TxtIndex1;
            public byte TxtIndex2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = ELEMENT_TXTSIZE)]
            public byte[] Text;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDEspaRegel
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaRegel : IKdfRecord
        {
            /// <summary>
            /// RegelInfo is embedded inline and takes 232 bytes, so this record takes 1 + 2 + 232 +
            /// 4 + 1 = 240 bytes.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public RegelInfo Info;
            public uint Reserve;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }

        }

        //
        // TKDEspaAusnahme
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaAusnahme : IKdfRecord
        {
            public byte Ident;
            public ushort Nummer;
            /// <summary>
            /// This is the same as TKDEspaRegel plus a 2-byte RegelIndex before Info, so the record
            /// takes 242 bytes.
            /// </summary>
            public ushort RegelIndex; 
            public RegelInfo Info;
            public uint Reserve; 
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }

        }
    
        //
        // TKDEspaPager
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaPager : IKdfRecord
        {
            /// <summary>
            /// The record takes 140 bytes: Ident 1, Nummer 2, Name 66 (33 ushorts), TelNo 65,
            /// MaxPrio 1, Reserve 4 and CheckSum 1.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERNAMELEN+1)]
            public ushort[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERTELNOLEN + 1)]
            public byte[] TelNo;
            public byte MaxPrio;
            public uint Reserve; //reserve
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDEspaPagerGrp
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaPagerGrp : IKdfRecord
        {
            /// <summary>
            /// The packed size is 1 + 2 + 66 + 4 + 1 = 74 bytes.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = PAGERNAMELEN + 1)]
            public ushort[] Name;
            public uint Reserve; //reserve
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDPagerRelation
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDPagerRelation : IKdfRecord
        {
            /// <summary>
            /// The packed size is 9 bytes. PagerIstGrp sits at offset 7, just before CheckSum.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort Index; 
            public ushort Pager;

            public byte PagerIstGrp; 
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }
            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDPagerGrpZuPager
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDPagerGrpZuPager : IKdfRecord
        {
            /// <summary>
            /// The packed size is 8 bytes, with PagerGruppe at offsets 3–4 and Pager at 5–6.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort PagerGruppe; 
            public ushort Pager;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDEspaKonfig
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDEspaKonfig : IKdfRecord
        {
            /// <summary>
            /// This is the largest record, at 1246 packed bytes. Every later field shifts when a
            /// field is inserted or resized, and so do the SIZEOF_ESPAKONFIG prefix sizes measured
            /// against this order.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort Flags;
            public byte EspaAdr;
            public byte EigenAdr;
            public ushort MsgPause;
            public ushort TextWartezeit;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN+1)]
            public byte[] DefaultTextRule;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN+1)]
            public ushort[] OriginalTextRule;
            public uint ComTimeout;
            /// <summary>
            /// Timezone is signed, so values from -128 to 127 fit. Reading it as a byte would turn
            /// negative values into 128 to 255.
            /// </summary>
            public sbyte Timezone;
            public byte AutoDST;
            //ab Version 204
            public byte Protocol;
            //ab Version 212
            public byte StaticIP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] StaticIPAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] StaticSubnetMask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] StaticDefaultGateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] StaticPrimaryDNS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] StaticSecondaryDNS;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] ModemInitSequence;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] ModemDialPrefix;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] PrinterControlAfterConnect;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] PrinterControlBeforeMessage;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] PrinterControlAfterMessage;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] PrinterControlBeforeDisconnect;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] GSMModemInitSequence;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public byte[] SIMCardPIN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] SMSServiceNo;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] SMTPAddress;
            /// <summary>
            /// With no padding, SMTPPort starts at the odd offset 691. This is allowed because Pack
            /// = 1.
            /// </summary>
            public ushort SMTPPort;
            public byte SMTPAuthentication;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] SMTPUsername;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] SMTPPassword;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] MailSenderAddress;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] SOSAddress;
            public ushort SOSPort;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] SOSPassword;
            public byte SOSInterval;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] SOSTransmitterType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] SOSTransmitterCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
            public byte[] SOSEventCode;
            /// <summary>
            /// RefreshEventTime starts at offset 1006 and ends at 1009. The appearance texts begin
            /// at offset 1010.
            /// </summary>
            public uint RefreshEventTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = APPEARANCE_TEXT_LEN + 1)]
            public byte[] AppearanceText;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = APPEARANCE_TEXT_LEN + 1)]
            public ushort[] OriginalAppearanceText;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = APPEARANCE_TEXT_LEN + 1)]
            public byte[] DisappearanceText;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = APPEARANCE_TEXT_LEN + 1)]
            public ushort[] OriginalDisappearanceText;
            /// <summary>
            /// The ESPA-X block starts at offset 1076 and ends after EspaXPassword at offset 1240.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] EspaXAddress;
            public ushort EspaXPort;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
            public byte[] EspaXUsername;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] EspaXPassword;
            /// <summary>
            /// Reserve occupies offsets 1241 to 1244, and CheckSum is the last byte, at offset
            /// 1245.
            /// </summary>
            public uint Reserve; //reserve
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDTextTrigger
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDTextTrigger : IKdfRecord
        {
            /// <summary>
            /// The packed size is 130 bytes: 6 header-side bytes, the 41-byte Text, the 82-byte
            /// OriginalText and CheckSum.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public byte Option; 
            public byte Start;
            public byte Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN + 1)]
            public byte[] Text;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN + 1)]
            public ushort[] OriginalText;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDTriggerRelation
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDTriggerRelation : IKdfRecord
        {
            /// <summary>
            /// The packed size is 8 bytes. It pairs two 2-byte indexes between Nummer and CheckSum.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort RegelIndex;
            public ushort TriggerIndex;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKDUnicodeKonvert
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDUnicodeKonvert : IKdfRecord
        {
            /// <summary>
            /// The packed size is 9 bytes. Unicode is 4 bytes wide while AsciiCode is a single
            /// byte.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public uint Unicode;
            public byte AsciiCode;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // TKNeueOutputSetting
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDOutputSettings : IKdfRecord
        {
            /// <summary>
            /// The packed size is 8 bytes. TKDOutputSettingsNew has the same fields plus
            /// ValueLength, which makes it 10 bytes.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort SettingsId;
            public ushort ValueOffset;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // SettingsRelation
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDSettingsRelation : IKdfRecord
        {
            /// <summary>
            /// The packed size is 8 bytes, with the same field shape as TKDTriggerRelation.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort RegelIndex;
            public ushort SettingsIndex;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // New OutputSettings
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDOutputSettingsNew : IKdfRecord
        {
            /// <summary>
            /// The packed size is 10 bytes. ValueLength sits at offsets 7–8, right after
            /// ValueOffset.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort SettingsId;
            public ushort ValueOffset;
            public ushort ValueLength;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // New Value Container
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDValueContainer : IKdfRecord
        {
            public byte Ident;
            public ushort Nummer;
            /// <summary>
            /// Nothing in this struct ties ContainerSize to ValueData.Length. Whatever sets one
            /// must keep the other consistent.
            /// </summary>
            public ushort ContainerSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ValueData;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                // The size is counted from the actual array plus 6 fixed bytes (Ident 1, Nummer 2,
                // ContainerSize 2, CheckSum 1). A 100-byte ValueData gives 106. ValueData must not
                // be null, or reading Length throws NullReferenceException.
                return (ValueData.Length + 6);
            }
        }

        //
        // New Secondo NetTable
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDSecoNetTable : IKdfRecord
        {
            /// <summary>
            /// The packed size is 8 bytes, with four single-byte fields between Nummer and
            /// CheckSum.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public byte BmzNr;
            public byte Subnet;
            public byte Node;
            public byte Client;
            public byte CheckSum;

            public void SetNummer(ushort _nummer)
            {
                this.Nummer = _nummer;
            }

            public ushort GetNummer()
            {
                return this.Nummer;
            }

            public void SetChecksum(byte _checksum)
            {
                this.CheckSum = _checksum;
            }

            public int GetSize()
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(this);
            }
        }

        //
        // FixHeaderInfo
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FixHeaderInfo
        {
            /// <summary>
            /// The packed size is 2 + 9 + 1 + 1 + 1 + 1 = 15 bytes. Unlike the records, it has no
            /// Ident, Nummer or CheckSum and does not implement IKdfRecord.
            /// </summary>
            public ushort Len;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] Ident;
            public byte VersionY;
            public byte VersionX;
            public byte FieldNum;
            public byte Reserve;
        }

        //
        // IKdfRecord
        //
        public interface IKdfRecord
        {
            /// <summary>
            /// All record structs implement this interface. Calling these methods through an
            /// IKdfRecord reference works on a boxed copy, so a struct variable that was converted
            /// to the interface does not see SetNummer or SetChecksum changes.
            /// </summary>
            void SetNummer(ushort _nummer);
            ushort GetNummer();
            void SetChecksum(byte _checksum);
            int GetSize();
        }

        /// <summary>
        /// Both members have the value 1, so they compare equal, and a Version value alone cannot
        /// tell X from Y.
        /// </summary>
        public enum Version : byte
        {
            X = 0x01,
            Y = 0x01
        }

        // Objektzuordnung
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ObjektInfo
        {
            /// <summary>
            /// The packed size is 17 bytes. It is embedded twice in RegelInfo.
            /// </summary>
            public ushort melder;
            public uint gruppe;
            public ushort typ;
            public uint plannummer;
            public byte zentrale;
            public uint Reserve;
        }

        // Regel
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RegelInfo
        {
            /// <summary>
            /// The packed size is 232 bytes: Code 1, two ObjektInfo of 17 each, EventArt and
            /// EigenText 1 each, Text 41, TxCount and BleepMode 1 each, Name 66, OriginalText 82
            /// and Reserve 4.
            /// </summary>
            public byte Code;

            /// <summary>
            /// Both ranges are stored inline rather than by reference, so ObjBis starts 17 bytes
            /// after ObjVon.
            /// </summary>
            public ObjektInfo ObjVon;
            public ObjektInfo ObjBis;

            public byte EventArt;
            public byte EigenText;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN+1)]
            public byte[] Text;

            public byte TxCount;
            public byte BleepMode;
            /// <summary>
            /// Name and OriginalText use 2-byte elements, while Text uses 1-byte elements of the
            /// same count.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELNAMELEN + 1)]
            public ushort[] Name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = REGELTXTLEN + 1)]
            public ushort[] OriginalText;
            
            public uint Reserve;
        }

        //
        // Datenfeld
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct datafield
        {
            /// <summary>
            /// The packed size is 9 bytes. This size times DATAFIELDNUM gives the length of the
            /// header table.
            /// </summary>
            public byte Ident;
            public ushort FieldNum;
            public ushort Len;
            public uint Adr;
        }

        
        //
        //ALLGEMEIN
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDAllgemein
        {
            /// <summary>
            /// The packed size is 78 bytes. This struct has the record shape but does not implement
            /// IKdfRecord, so its size comes from Marshal.SizeOf directly.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] ICDeep;
            public ushort IMTAddress;
            public ushort SIObaud;
            public byte SIOparity;
            public byte Protocol;
            public byte IMTCtrl;
            public byte PermLEDNr;
            public byte ClassNr;
            public byte CodeNr;
            public ushort EventNr;
            public byte OptionFlags1;
            public byte ErrSumRel;
            public byte ErrInterface;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public byte[] Sys;
            public byte Printer;
            public ushort ExtendWord;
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
            public ushort DisplayProtokollOption;
            public byte Zentralenoffset;
            public byte Zentralennummer;

            public uint FbfOption;
            public byte VornullenBmz;
            public byte VornullenGruppe;
            public byte VornullenMelder;

            public byte CheckSum; 
        }

        //
        //CODE
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDCode
        {
            /// <summary>
            /// The packed size is 11 bytes. It also lacks the IKdfRecord methods.
            /// </summary>
            public byte Ident;
            public ushort Nummer;
            public ushort ExtCode;
            public byte Code;
            public byte SumRel;
            public byte DatIC;
            public byte DigBit;
            public byte Attr; // Wird sehr sehr selten benötigt, sonst 0xFF
            public byte CheckSum; 
        }

        //
        // HEADER
        //
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TKDHeader
        {
            /// <summary>
            /// The fixed info is embedded inline as the first 15 bytes. The 243-byte df table
            /// follows, and CheckSum sits at offset 258 as the last byte.
            /// </summary>
            public FixHeaderInfo fixInfo;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DATAFIELDNUM)]
            public datafield[] df;

            public byte CheckSum; //Xor über Headerlänge

        }
    }
}
