/*
 * Supplies the configuration values for one protocol variant by overriding the base provider. The
 * general parameter block is taken from the base as bytes and turned into a struct. Its Sys and
 * dummy arrays are cleared and its protocol, serial and timeout fields are overwritten before it
 * is serialized back. The panel-side serial settings start from a freshly created struct, and the
 * code table is derived from the supported event code list. Importer, device type and input
 * setting lists extend the base lists. The dummy[4] slot defaulted here is the same slot exposed
 * by the sync-timeout input setting.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using static IntelHexComm.Structures.Kdf;
using Sylelia;

namespace EspaProgWin.Protocol
{
    public class BoschDataProvider : ProtocolSpecificDataProvider
    {
        public BoschDataProvider()
            :base()
        {
        }

        public override byte[] GetTkdAllgemein()
        {
            // Struct round-trip: fields left unset below keep their base values, except the Sys
            // and dummy arrays, which are cleared first.
            TKDAllgemein allgemein = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());
            // The loop body is empty; the clearing happens in the increment clause. Both loops
            // must run before the assignments, or dummy[4] = 40 below would be wiped again.
            for (int i = 0; i < allgemein.Sys.Length; allgemein.Sys[i] = 0, i++) ;
            for (int i = 0; i < allgemein.dummy.Length; allgemein.dummy[i] = 0, i++) ;
            allgemein.Protocol = 33;
            allgemein.SIObaud = 9600;
            allgemein.SIOparity = 101;
            allgemein.IMTAddress = 0;
            allgemein.SIOProtChk = 60;
            // use dummy[4] as sync timeout
            allgemein.dummy[4] = 40;

            return Sylelia.Utils.struct_to_buffer<IntelHexComm.Structures.Kdf.TKDAllgemein>(ref allgemein);
        }

        public override IntelHexComm.Structures.Kdf.TKDSio GetBMZSio()
        {
            // Built fresh rather than taken from the base provider, so any field not assigned here
            // keeps the value create_struct gives it.
            IntelHexComm.Structures.Kdf.TKDSio bmzSio = Sylelia.Utils.create_struct<IntelHexComm.Structures.Kdf.TKDSio>();
            bmzSio.Protokoll = 128;
            bmzSio.Baud = 9600;
            bmzSio.Paritaet = 2;
            bmzSio.DatenBits = 7;
            bmzSio.StopBits = 0;

            return bmzSio;
        }

        public override byte[] GetTkdCode()
        {
            // The table follows GetSupportedEventCodes, so adding or removing an event code there
            // also changes the code table.
            return KdfHelper.BuildOneToOneCodeTable(GetSupportedEventCodes(), new byte[] {3});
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
                return 30;
            }
        }

        public override System.Collections.Generic.List<EspaProgWin.TextImport.ITextImport> GetAvaliableTextImporter()
        {
            System.Collections.Generic.List<EspaProgWin.TextImport.ITextImport> importerList = base.GetAvaliableTextImporter();
            importerList.Add(new EspaProgWin.TextImport.BoschTextImporter());
            return importerList;
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes> GetSupportedEventCodes()
        {
            // A new list is built on each call, so callers can modify the result without affecting
            // later calls.
            return new System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes>(
                new EventCodes[]
                { 
                    EventCodes.Alle_Ereignisse, 
                    EventCodes.Alarme, 
                    EventCodes.Störungen, 
                    EventCodes.Abschaltungen, 
                    EventCodes.Aktivierungen, 
                    EventCodes.TechnischeMeldungen, 
                    EventCodes.Voralarme,
                    EventCodes.InternAlarme,
                    EventCodes.AlarmVorstufe,
                    EventCodes.Erkundung,
                    EventCodes.Revisionen,
                    EventCodes.Sabotage,
                    EventCodes.Informationen
                });
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.DeviceType> GetSupportedDeviceTypes()
        {
            System.Collections.Generic.List<EspaProgWin.DataClasses.DeviceType> supported = base.GetSupportedDeviceTypes();
            // Extends the base device types instead of replacing them, so anything the base
            // supports stays available.
            supported.Add((EspaProgWin.DataClasses.DeviceType.DEV_LB));
            return supported;
        }

        public override System.Collections.Generic.List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> GetSupportedInputSettings()
        {
            System.Collections.Generic.List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> supported = base.GetSupportedInputSettings();
            // Indexes 2, 3 and 4 address the dummy array that GetTkdAllgemein writes. Index 4 must
            // stay in step with the slot that method defaults to 40.
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(2, 1, (multiLanguage._Text)"SettingNoTextRequest", ""));
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateDummyValueSetting(3, (multiLanguage._Text)"SettingAlternativeCodeTable", ""));
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateSioProtChkSetting((multiLanguage._Text)"SettingComTimeout", ""));
            // custom setting: use dummy[4] local as sync timeout
            supported.Add(EspaProgWin.Protocol.Settings.InputSettings.InputSettingsFactory.CreateDummyValueSetting(4, (multiLanguage._Text)"SettingSyncTimeout", ""));
            return supported;
        }
    }
}
