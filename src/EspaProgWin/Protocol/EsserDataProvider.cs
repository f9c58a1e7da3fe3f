/*
 * Supplies the Esser protocol's defaults by overriding ProtocolSpecificDataProvider.
 * GetTkdAllgemein patches a few fields of the base general-settings buffer. GetBMZSio builds its
 * port settings from a fresh struct, and GetTkdCode packs a fixed translation table through
 * KdfHelper. The remaining overrides return the device types and text importers offered for this
 * protocol.
 */
using System.Collections.Generic;
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;
using EspaProgWin.TextImport;

namespace EspaProgWin.Protocol
{
    public class EsserDataProvider : ProtocolSpecificDataProvider
    {
        #region IDataProvider Member

        public override byte[] GetTkdAllgemein()
        {
            // Passing the base buffer through the struct and back means only the fields assigned
            // below change; every other setting keeps the base value.
            TKDAllgemein oldSettigs = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettigs.Protocol = 0x00; //Set protocol type in general settings to Protokoll0 (not NSC)
            oldSettigs.SIObaud = 600; //Set baudrate to 600
            oldSettigs.SIOparity = 0x6f; //Set Parity to Odd
            oldSettigs.IMTAddress = 1;

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettigs);
        }

        public override TKDSio GetBMZSio()
        {
            // Starts from create_struct, not from a base result, so any field not set below keeps
            // whatever create_struct yields.
            TKDSio oldSettigs = Utils.create_struct<TKDSio>();

            oldSettigs.Protokoll = 0x80;
            oldSettigs.Baud = 600;
            oldSettigs.Paritaet = 0x01; //Odd Parity
            oldSettigs.DatenBits = 8;
            oldSettigs.StopBits = 0;

            return oldSettigs;
        }

        public override byte[] GetTkdCode()
        {
            // Several extern codes share one intern code: 4, 200 and 12 all map to 0x01, and 52,
            // 88 and 68 all map to 0x13. The rows go to BuildCodeTable in this order, ending with
            // the 0xffff/0xff row.
            KdfHelper.CodeTableEntry[] codeTable = new KdfHelper.CodeTableEntry[]{
                new KdfHelper.CodeTableEntry(){ExternCode=40,InternCode=0x00},
                new KdfHelper.CodeTableEntry(){ExternCode=4,InternCode=0x01},
                new KdfHelper.CodeTableEntry(){ExternCode=200,InternCode=0x01},
                new KdfHelper.CodeTableEntry(){ExternCode=12,InternCode=0x01},
                new KdfHelper.CodeTableEntry(){ExternCode=52,InternCode=0x13},
                new KdfHelper.CodeTableEntry(){ExternCode=88,InternCode=0x13},
                new KdfHelper.CodeTableEntry(){ExternCode=68,InternCode=0x13},
                new KdfHelper.CodeTableEntry(){ExternCode=56,InternCode=0x25},
                new KdfHelper.CodeTableEntry(){ExternCode=76,InternCode=0x2f},
                new KdfHelper.CodeTableEntry(){ExternCode=0xffff,InternCode=0xff}
            };

            return KdfHelper.BuildCodeTable(codeTable);
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            DeviceType[] validTypes = new DeviceType[]{
                    DeviceType.DEV_GRPMELD,
                    DeviceType.DEV_COM,
                    DeviceType.DEV_AE,
                    DeviceType.DEV_UE_ESSER,
                    DeviceType.DEV_NETZ_ESSER
                };

            // Copies the array into a new list on each call.
            return new System.Collections.Generic.List<DeviceType>(validTypes);
        }

        public override System.Collections.Generic.List<ITextImport> GetAvaliableTextImporter()
        {
            // The two Esser importers are appended after whatever the base list already holds.
            System.Collections.Generic.List<ITextImport> retVal = base.GetAvaliableTextImporter();
            retVal.Add(new PrcTextImporter());
            retVal.Add(new WinmagTextImporter());
            return retVal;
        }


        #endregion IDataProvider Member
    }
}
