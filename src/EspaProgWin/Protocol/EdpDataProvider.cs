/*
 * Supplies the configuration values for a second protocol variant by overriding the base provider.
 * Unlike the Bosch variant, the general parameter block keeps the base's Sys and dummy contents,
 * and only protocol, baud, parity and address are changed before reserializing. Device types come
 * from a fixed list that replaces the base list. Placeholders, text importers and input settings
 * build on the base ones.
 */
using System.Collections.Generic;

using IntelHexComm.Structures;
using static IntelHexComm.Structures.Kdf;

using EspaProgWin.DataClasses;
using EspaProgWin.Support.Placeholder;

namespace EspaProgWin.Protocol
{
    public class EdpDataProvider : ProtocolSpecificDataProvider
    {
        public EdpDataProvider()
            :base()
        {
        }

        public override byte[] GetTkdAllgemein()
        {
            // Deserializes the base block, edits four fields and reserializes it, so everything
            // else stays as the base set it.
            TKDAllgemein allgemein = Sylelia.Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());
            allgemein.Protocol = 42;
            allgemein.SIObaud = 19200;
            allgemein.SIOparity = 110;
            allgemein.IMTAddress = 0;

            return Sylelia.Utils.struct_to_buffer<TKDAllgemein>(ref allgemein);
        }

        public override TKDSio GetBMZSio()
        {
            // Starts from a fresh struct rather than the base's, so unassigned fields keep
            // whatever create_struct initialises.
            TKDSio bmzSio = Sylelia.Utils.create_struct<TKDSio>();
            bmzSio.Protokoll = 128;
            bmzSio.Baud = 19200;
            bmzSio.Paritaet = 0;
            bmzSio.DatenBits = 8;
            bmzSio.StopBits = 2;

            return bmzSio;
        }

        public override List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] AdditionalPlaceholder = { 
                                           Placeholder.Type.PanelNoText
                                       };

            // PanelNoText is added on top of the standard placeholders through
            // GetCombinedStdPlaceholderList.
            return GetCombinedStdPlaceholderList(AdditionalPlaceholder);
        }

        public override bool ProtocolNeedsTextWaitTime
        {
            get
            {
                return true;
            }
        }

        public override ushort DefaultTextWaitTime
        {
            get
            {
                return 10;
            }
        }

        public override List<DeviceType> GetSupportedDeviceTypes()
        {
            // Built from scratch without calling the base, so device types the base might add are
            // not inherited. Each call returns a new list.
            EspaProgWin.DataClasses.DeviceType[] supportedDevices = new EspaProgWin.DataClasses.DeviceType[]
                { 
                    EspaProgWin.DataClasses.DeviceType.DEV_GRPMELD,
                    EspaProgWin.DataClasses.DeviceType.DEV_COM,
                    EspaProgWin.DataClasses.DeviceType.DEV_AE, 
                    EspaProgWin.DataClasses.DeviceType.DEV_PRLTG, 
                    EspaProgWin.DataClasses.DeviceType.DEV_BMZ, 
                    EspaProgWin.DataClasses.DeviceType.DEV_UE, 
                    EspaProgWin.DataClasses.DeviceType.DEV_BEREICH,
                    EspaProgWin.DataClasses.DeviceType.DEV_AK,
                    EspaProgWin.DataClasses.DeviceType.DEV_AK_F,
                    EspaProgWin.DataClasses.DeviceType.DEV_CPU,
                    EspaProgWin.DataClasses.DeviceType.DEV_AKKU,
                    EspaProgWin.DataClasses.DeviceType.DEV_NETZ_ESSER, 
                    EspaProgWin.DataClasses.DeviceType.DEV_EARTH 
                };
            return new List<DeviceType>(supportedDevices);
        }

        public override List<EspaProgWin.TextImport.ITextImport> GetAvaliableTextImporter()
        {
            List<EspaProgWin.TextImport.ITextImport> importerList = base.GetAvaliableTextImporter();
            // Both importers are appended after the base importers, in this order.
            importerList.Add(new EspaProgWin.TextImport.PrcTextImporter());
            importerList.Add(new EspaProgWin.TextImport.WinmagTextImporter());
            return importerList;
        }

        public override List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> GetSupportedInputSettings()
        {
            List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> supported = base.GetSupportedInputSettings();
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateOptionFlagsSetting(8, (multiLanguage._Text)"SettingUseLongIdent", ""));
            // This is the only setting here that passes a hint key in addition to its label key.
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(3, 1, (multiLanguage._Text)"SettingIgnorePanelNo", "HintIgnorePanelNo"));
            return supported;
        }
        
    }
}
