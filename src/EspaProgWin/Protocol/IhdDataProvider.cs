/*
 * Supplies protocol-specific KDF defaults for one protocol variant by overriding
 * ProtocolSpecificDataProvider. The general settings record is taken from the base provider,
 * changed and serialized back. The serial settings, code table, event codes, device types and
 * placeholder list are built fresh on each call. The code table goes through
 * KdfHelper.BuildCodeTable, and the event code list is what KdfHelper.GetSupportedCodeTextList
 * filters code texts by.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;
using Sylelia;
using System;
using System.Collections.Generic;
using EspaProgWin.Protocol.Settings.InputSettings;

namespace EspaProgWin.Protocol
{
    public class IhdDataProvider : ProtocolSpecificDataProvider
    {
        public override byte[] GetTkdAllgemein()
        {
            // Starts from the base provider's record, so fields not set here keep its values.
            TKDAllgemein allgemein = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            // The protocol number, 19200 baud, parity 'n' and address 1 are written over the base
            // values.
            allgemein.Protocol = 41;
            allgemein.SIObaud = 19200;
            allgemein.SIOparity = (byte)'n';
            allgemein.IMTAddress = 1;

            // Every byte of the Sys array is cleared.
            for (int i = 0; i < allgemein.Sys.Length; i++)
            {
                allgemein.Sys[i] = 0;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref allgemein);
        }

        public override TKDSio GetBMZSio()
        {
            // Created from scratch rather than from a base value, so any field not set here keeps
            // the value create_struct gives it.
            TKDSio sio = Utils.create_struct<TKDSio>();

            sio.Protokoll = 0x80;
            sio.Baud = 19200;
            sio.Paritaet = 0x00;
            sio.DatenBits = 8;
            sio.StopBits = 0x00;

            return sio;
        }

        public override List<EspaProgWin.Support.Placeholder.Placeholder.Type> GetSupportedTextPlaceholder()
        {
            // Only PanelNoText is passed to GetCombinedStdPlaceholderList.
            Placeholder.Type[] allowed = 
                new Placeholder.Type[]{ 
                    Placeholder.Type.PanelNoText, 
                };

            return GetCombinedStdPlaceholderList(allowed);
        }

        public override byte[] GetTkdCode()
        {
            // Extern and intern codes are equal in each entry. The last entry holds the same
            // 0xFFFF/0xFF values that BuildCodeTable writes into unused slots, so 9 real mappings
            // plus 7 filler records fill the 16-slot table.
            KdfHelper.CodeTableEntry[] entries = new KdfHelper.CodeTableEntry[]{
                new KdfHelper.CodeTableEntry(){ExternCode = 0, InternCode = 0},
                new KdfHelper.CodeTableEntry(){ExternCode = 1, InternCode = 1},
                new KdfHelper.CodeTableEntry(){ExternCode = 3, InternCode = 3},
                new KdfHelper.CodeTableEntry(){ExternCode = 4, InternCode = 4},
                new KdfHelper.CodeTableEntry(){ExternCode = 19, InternCode = 19},
                new KdfHelper.CodeTableEntry(){ExternCode = 37, InternCode = 37},
                new KdfHelper.CodeTableEntry(){ExternCode = 47, InternCode = 47},
                new KdfHelper.CodeTableEntry(){ExternCode = 48, InternCode = 48},
                new KdfHelper.CodeTableEntry(){ExternCode = 93, InternCode = 93},
                new KdfHelper.CodeTableEntry(){ExternCode = 0xFFFF, InternCode = 0xFF},
            };
            return KdfHelper.BuildCodeTable(entries);
        }

        public override List<EventCodes> GetSupportedEventCodes()
        {
            // A new list is returned on each call, so callers that change it, such as
            // BuildOneToOneCodeTable removing Alle_Ereignisse, do not affect later calls.
            return new List<EventCodes>(new EventCodes[] { 
                EventCodes.Alle_Ereignisse, 
                EventCodes.Alarme, 
                EventCodes.Störungen, 
                EventCodes.Abschaltungen, 
                EventCodes.TechnischeMeldungen, 
                EventCodes.Voralarme, 
                EventCodes.Aktivierungen, 
                EventCodes.Informationen 
            });
        }

        public override List<DeviceType> GetSupportedDeviceTypes()
        {
            // Also returned as a new list on each call, so callers may change it freely.
            DeviceType[] dt = new DeviceType[]{ 
                DeviceType.DEV_UE,
                DeviceType.DEV_AK,
                DeviceType.DEV_LOOP,
                DeviceType.DEV_EARTH,
                DeviceType.DEV_NETZ,
                DeviceType.DEV_AKKU,
                DeviceType.DEV_COM,
                DeviceType.DEV_SYS,
                DeviceType.DEV_UE_F,
                DeviceType.DEV_AK_F,
                DeviceType.DEV_IN,
                DeviceType.DEV_OUT,
                DeviceType.DEV_AE,
                DeviceType.DEV_NETW,
                DeviceType.DEV_FSD,
                DeviceType.DEV_UE_T,
                DeviceType.DEV_ERKUND,
                DeviceType.DEV_SI,
                DeviceType.DEV_SERIF, 
                DeviceType.DEV_PARIF,
                DeviceType.DEV_BFST, 
                DeviceType.DEV_LOESCH,
                DeviceType.DEV_NETD, 
                DeviceType.DEV_COPRO, 
                DeviceType.DEV_SYLELIA, 
                DeviceType.DEV_FUSE, 
                DeviceType.DEV_LINE,
                DeviceType.DEV_OV,
                DeviceType.DEV_EXT,
                DeviceType.DEV_ABF,
                DeviceType.DEV_FBF,
                DeviceType.DEV_UZ,
                DeviceType.DEV_FSE, 
                DeviceType.DEV_FSD_EN,
                DeviceType.DEV_DECKEL, 
                DeviceType.DEV_OUT_A,
                DeviceType.DEV_BLITZL,
                DeviceType.DEV_SUMMER,
                DeviceType.DEV_CTRL, 
                DeviceType.DEV_ALORG,
                DeviceType.DEV_LPT, 
                DeviceType.DEV_LB,
                DeviceType.DEV_TUER,
                DeviceType.DEV_USER, 
                DeviceType.DEV_MEM, 
                DeviceType.DEV_SPRK, 
                DeviceType.DEV_MODUL, 
                DeviceType.DEV_MELD, 
                DeviceType.DEV_GRP, 
                DeviceType.DEV_P_IN, 
                DeviceType.DEV_BEREICH,
                DeviceType.DEV_ADR32, 
                DeviceType.DEV_ADR16, 
                DeviceType.DEV_LOGO,
                DeviceType.DEV_GRPMELD,
                DeviceType.DEV_PROTOCOL, 
                DeviceType.DEV_MB_IN,
                DeviceType.DEV_MB_OUT, 
                DeviceType.DEV_MB,
                DeviceType.DEV_LI,
                DeviceType.DEV_PSB, 
                DeviceType.DEV_UEF, 
                DeviceType.DEV_FM,
                DeviceType.DEV_RAL, 
                DeviceType.DEV_NETZAKKU, 
                DeviceType.DEV_BSE,
                DeviceType.DEV_BPA,
                DeviceType.DEV_SE, 
                DeviceType.DEV_RS_OUT, 
                DeviceType.DEV_AREA, 
                DeviceType.DEV_PAGER, 
                DeviceType.DEV_RTC,
                DeviceType.DEV_HZ, 
                DeviceType.DEV_ZR,
                DeviceType.DEV_MONITOR,
                DeviceType.DEV_DISPLAY,
                DeviceType.DEV_RAUCH,
                DeviceType.DEV_FBFTAST, 
                DeviceType.DEV_COM_EDP, 
                DeviceType.DEV_PRLTG,
                DeviceType.DEV_REV, 
                DeviceType.DEV_BMZ,
                DeviceType.DEV_AK_DBM, 
                DeviceType.DEV_RS232,
                DeviceType.DEV_ESPA, 
                DeviceType.DEV_CPU,
                DeviceType.DEV_BATTERY, 
                DeviceType.DEV_RELAY,
                DeviceType.DEV_HARDWARE,
                DeviceType.DEV_SOFTWARE,
                DeviceType.DEV_ADC,
                DeviceType.DEV_WEB,
                DeviceType.DEV_TEL,
                DeviceType.DEV_MODBUS,
                DeviceType.DEV_SST,

            };

            return new List<DeviceType>(dt);
        }
    }
}
