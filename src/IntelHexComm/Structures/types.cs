/*
 * Shared data definitions for the hex communication layer: device-family and event-code numbering,
 * size-unit selectors, fixed-layout binary records for version, BIOS and pointer-list data, and
 * numeric output-setting identifiers. The three structs use sequential layout with Pack = 1 and
 * fixed-length byte arrays, so they marshal byte for byte to or from a buffer with no padding.
 * Enum members carry explicit or positional numbers, and moving a positional member changes the
 * value of every member after it.
 */
using System;
using System.Runtime.InteropServices;

namespace IntelHexComm.Structures {
    /// <summary>
    /// Read-only pairing of a 16-bit number with its text; implementers supply both values.
    /// </summary>
    public interface ISysText {
        UInt16 Nummer { get; }
        String Text { get; }
    }

    /// <summary>
    /// Members are numbered by position from 0, as the trailing comments show; T_ANZAHL comes last
    /// at 51, the count of entries ahead of it, so inserting a member anywhere before it shifts it
    /// and every later value.
    /// </summary>
    public enum BmzType {
        T_ESSER,				/* 0 */
        T_CERBERUS,			/* 1 */
        T_EFFEFF,				/* 2 */
        T_BMZ345,				/* 3 */
        T_NF1000,				/* 4 */
        T_NF1000_P40,		/* 5 */

        T_ID200RS232,		/* 6 */
        T_ID200RS485,		/* 7 */
        T_SCHRACK,			/* 8 */
        T_GEIGER_SNP,		/* 9 */
        T_FF_IGIS,			/* 10 */
        T_EMZ5004,			/* 11 */
        T_CD6204,				/* 12 */
        T_CD9204,				/* 13 */
        T_LST,					/* 14 */
        T_NF1000RS485,	/* 15 */

        T_ELTEK,				/* 16 */
        T_DMS7000,			/* 17 */
        T_WACHTEL_SNP,	/* 18 */
        T_LSN,					/* 19 */
        T_ABI,					/* 20 */
        T_EMZ5008,			/* 21 */
        T_SINTONY,			/* 22 */
        T_ZETFAS,				/* 23 */
        T_SYNOVA,				/* 24 */
        T_FF1024,				/* 25 */

        T_IGIS_PC,			/* 26 */
        T_DBM_PSS_PC,		/* 27 */
        T_GU,						/* 28 */
        T_SYLELIA,					/* 29 */
        T_SIGMASYS,			/* 30 */
        T_FP2000,				/* 31 */
        T_MX2,					/* 32 */
        T_UGM_UEZ,			/* 33 */
        T_NF3,					/* 34 */
        T_SECURIPRO,		/* 35 */

        T_IGIS_LOOP,		/* 36 */
        T_EXPERT,				/* 37 */
        T_ISP,					/* 38 */
        T_FGM2100,			/* 39 */
        T_ESSER_DRUCKER,	/* 40 */
        T_IHD,					/* 41 */
        T_EDP,					/* 42 */
        T_AMAN_TAG,			/* 43 */
        T_FS20,					/* 44 */
        T_MODBUS,				/* 45 */

        T_VDSMOD,				/* 46 */
        T_ELOTEC_LPT,		/* 47 */
        T_ESPA,					/* 48 */
        T_DAITEM,				/* 49 */
        T_NSC,					/* 50 */

        T_ANZAHL				/* 51 */

    }

    /// <summary>
    /// Also numbered by position, 0 to 104, with code_anzahl at 105 as the count. Several
    /// EventCodes bytes match these positions, for example Abschaltungen 0x13 = 19 = absch,
    /// Sabotage 0x2B = 43 = sabotage and Revisionen 0x56 = 86 = revision, so moving a member here
    /// breaks that match.
    /// </summary>
    public enum Codes {
        feuer,        // 0
        stoe,         // 1
        In,           // 2
        ein,          // 3
        res,          // 4
        hinw,         // 5
        reserv,       // 6
        eing,         // 7
        grp,          // 8
        ext_u,        // 9
        ext_s,        // 10
        int_u,        // 11
        int_s,        // 12
        ankunft,      // 13
        abfahrt,      // 14
        ntstoe,       // 15
        ntok,         // 16
        akkustoe,     // 17
        akkuok,       // 18
        absch,        // 19
        meld,         // 20
        modul,        // 21
        hz,           // 22
        uz,           // 23
        ort,          // 24
        erkund,       // 25
        ue_ab,        // 26
        ue_an,        // 27
        su_aus,       // 28
        su_ab,        // 29
        su_an,        // 30
        tag,          // 31
        nacht,        // 32
        stoe_sys,     // 33
        stoe_bus,     // 34
        fw_ruf,       // 35
        evaku,        // 36
        tech_al,      // 37
        pruefbetrieb, // 38
        alarm_hz_grp, // 39
        erregt,       // 40
        einbruch,     // 41
        ueberfall,    // 42
        sabotage,     // 43
        gas,          // 44
        out_stat,     // 45
        out_puls,     // 46
        alarm,        // 47
        ausgeloest,   // 48
        linie,        // 49
        verschl_auf,  // 50
        g2m_abh,      // 51
        g2_abh,       // 52
        m2_abh,       // 53
        ue_dev,       // 54
        akku_dev,     // 55
        netz_dev,     // 56
        ende,         // 57
        sync,         // 58
        erdschl,      // 59
        alzw,         // 60
        akust_dev,    // 61
        ae_dev,       // 62
        fsd_dev,      // 63
        ext_bus,      // 64
        atm,          // 65
        dkm,          // 66
        opt_melder,   // 67
        th_melder,    // 68
        ion_melder,   // 69
        diff_melder,  // 70
        mult_melder,  // 71
        sprinkler,    // 72
        feuer_rev,    // 73
        stoe_rev,     // 74
        ausgel_rev,   // 75
        hauptalarm,   // 76
        stoe_ue,      // 77
        stoe_akust,   // 78
        stoe_tuer,    // 79
        stoe_loesch,  // 80
        uhrzeit,      // 81
        datum,        // 82
        loesch_dev,   // 83
        scharf_moegl, // 84
        scharf_bereit,// 85
        revision,     // 86
        alarm_rev,    // 87
        absch_rev,    // 88
        tech_al_rev,  // 89
        priority,     // 90
        steuer,       // 91
        ausgel_test,  // 92
        information,  // 93
        info_1,       // 94
        info_2,       // 95
        info_3,       // 96
        info_4,       // 97
        supervision,  // 98
        supervision_rev,// 99
        einbruch_rev, // 100
        ueberfall_rev,// 101
        sabotage_rev, // 102
        intern_alarm, // 103
        /// <summary>
        /// Position 104 is 0x68, the value of EventCodes.AlarmVorstufe; intern_alarm above is 103,
        /// matching InternAlarme 0x67.
        /// </summary>
        alarm_vorstufe, // 104

        code_anzahl   // 105
    }

    /// <summary>
    /// Byte unit selector: 0 for unused, 1 for kilobytes, the same values KDFMaxLenType defines.
    /// </summary>
    public enum LenType:byte {
			UNUSED = 0,
			KBYTE = 1
    }

    /// <summary>
    /// PointerList keeps this unit as a plain byte in KDMaxLenType rather than as this enum type.
    /// </summary>
    public enum KDFMaxLenType:byte {
            Unused = 0,
            KByte = 1
    }

    /// <summary>
    /// Version record of 4 + 21 + 21 = 46 bytes with no padding; when it is written to unmanaged
    /// memory, each array must have exactly its SizeConst length.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_Version {
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	    public byte[] nummer;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
	    public byte[] name;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
	    public byte[] date;
    }

    /// <summary>
    /// Fixed 8-byte record: 4 bytes of biosVersion, then 4 bytes of hardwareKennung.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BiosInfo {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] biosVersion;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] hardwareKennung;
    }

    /// <summary>
    /// Packed record of 36 bytes. Three 4-byte arrays fill offsets 0–11 and KDHeaderLen takes
    /// 12–13. Three selector-byte plus 32-bit-address pairs follow, for writing, reading and
    /// time-data reading, then the unit byte, KDMaxLen, and KDFLen at 32–35. Multi-byte integers
    /// marshal in native byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PointerList
	{
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte []PVersion;	// analog T_Version (Version Struktur)

		/* KD-Versionseintrag (ohne Prefix !) */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte []Device;		// gefordertes Device
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public byte []AVersion;	// analog T_Version (Version Struktur)

		public UInt16 KDHeaderLen;	// Laenge Kundendatenkopf

		/* SIO-Eintraege mit Angabe Zieldresse und Art (RAM/Flash) */
		public byte KDWriteSel;
		/// <summary>
		/// Each selector byte sits directly before its address with no gap, so KDWriteSel is at
		/// offset 14 and KDWriteAdr at 15–18.
		/// </summary>
		public UInt32 KDWriteAdr;
		public byte KDReadSel;
		/// <summary>
		/// KDReadSel is at offset 19 and KDReadAdr at 20–23.
		/// </summary>
		public UInt32 KDReadAdr;
		public byte ZDReadSel;	// Selector fuer Zeitdaten - Lesen
		/// <summary>
		/// ZDReadSel is at 24 and ZDReadAdr at 25–28, followed by KDMaxLenType at 29 and KDMaxLen
		/// at 30–31.
		/// </summary>
		public UInt32 ZDReadAdr;	// Adresse fuer Zeitdaten - Lesen
		public byte KDMaxLenType;	// Einheit fuer Max. Groesse KD im RAM (KB, Bytes, usw.)
		/// <summary>
		/// With a KByte unit, the example value 40 stands for 40 × 1024 = 40960 bytes, before the
		/// offset and the last record's length are added.
		/// </summary>
		public UInt16 KDMaxLen;	// Max. Groesse eines Kundendatenblocks im RAM:
				// z.B. 40 fuer Max. KD-Groesse von (40*1024 + Offset + Laenge des letzten
				// Datensatzes) im RAM
		/* KD-Laenge in FLASH */
		public UInt32 KDFLen;
	}

    /// <summary>
    /// Explicit numbers 0 to 17 keep every identifier fixed regardless of member order; 0 marks an
    /// invalid setting.
    /// </summary>
    public enum SettingsId : ushort {

        /* Output Settings */

        //invalid Setting
        OUTPUTSETTINGS_INVALID      = 0,
        //String, custom message text. Supported in all protocols
        OUTPUTSETTINGS_MESSAGE_TEXT = 1,
        //Byte, number of retransmits
        OUTPUTSETTINGS_ESPA_TXCOUNT = 2,
        //Byte, BEEP code of the message 
        OUTPUTSETTINGS_ESPA_BEEPCODE = 3,
        //Byte, priority of the message
        OUTPUTSETTINGS_ESPA_PRIORITY = 4,
        //Byte, calltype of the message
        OUTPUTSETTINGS_ESPA_CALLTYPE = 5,
        //String, Subject of an Email send (Subject can be overwritten)
        OUTPUTSETTINGS_MAIL_SUBJECT_RULE = 6,
        //String, text send in case of event appearance
        OUTPUTSETTINGS_APPEARANCE_TEXT = 7,
        //String, text send in case of event disappearance
        OUTPUTSETTINGS_DISAPPEARANCE_TEXT = 8,

        /// <summary>
        /// Settings 9 to 17 continue the same sequence, with CSDL_ALARMTYPE at 15 placed between
        /// the ESPAX entries.
        /// </summary>
        OUTPUTSETTINGS_ESPAX_SIGNAL = 9,
        OUTPUTSETTINGS_ESPAX_PRIORITY = 10,
        OUTPUTSETTINGS_ESPAX_ATTEMPTS = 11,
        OUTPUTSETTINGS_ESPAX_GROUPID = 12,
        OUTPUTSETTINGS_ESPAX_CALLINGNO = 13,
        OUTPUTSETTINGS_ESPAX_CALLINGNAME = 14,
        OUTPUTSETTINGS_CSDL_ALARMTYPE = 15,
        OUTPUTSETTINGS_ESPAX_WARD = 16,
        OUTPUTSETTINGS_ESPAX_BED = 17
    }
    }
