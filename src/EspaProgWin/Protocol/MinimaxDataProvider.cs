/*
 * Supplies the protocol-specific configuration for Minimax panels. General settings are read from
 * the base buffer and patched, while the serial block is built fresh. The event code table is
 * derived from GetSupportedEventCodes, so editing that list changes the table. Device types and
 * input settings extend the base lists, and the protocol requires an address that defaults to 95.
 */
using System;
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.Forms;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Protocol
{
    public class MinimaxDataProvider : ProtocolSpecificDataProvider
    {
        /// <summary>
        /// Deserializes the base buffer, overrides protocol, baud, parity and address, zeroes Sys
        /// and serializes the struct back. The dummy array is left as the base provides it.
        /// </summary>
        public override byte[] GetTkdAllgemein()
        {
            TKDAllgemein oldSettings = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettings.Protocol = 0x20; //Set protocol type in general settings to MX
            oldSettings.SIObaud = 4800; //Set baudrate to 4800
            oldSettings.SIOparity = 110; //Set Parity to None
            oldSettings.IMTAddress = 0;

            for (int i = 0; i < oldSettings.Sys.Length; i++)
            {
                oldSettings.Sys[i] = 0x00;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettings);
        }

        /// <summary>
        /// Builds a fresh struct from create_struct, so fields not set here keep their initial
        /// values rather than any base-provided ones.
        /// </summary>
        public override TKDSio GetBMZSio()
        {
            TKDSio oldSettings = Utils.create_struct<TKDSio>();

            oldSettings.Protokoll = 0x80;
            oldSettings.Baud = 4800;
            oldSettings.Paritaet = 0;
            oldSettings.DatenBits = 8;
            oldSettings.StopBits = 0;

            return oldSettings;
        }

        public override byte[] GetTkdCode()
        {
            // Builds the table straight from the supported event codes plus the extra bytes 3 and
            // 4, so adding or removing an event code in GetSupportedEventCodes changes this buffer
            // too.
            return KdfHelper.BuildOneToOneCodeTable(GetSupportedEventCodes(), new byte[] { 3, 4 });
        }

        public override System.Collections.Generic.List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] notSupportedPlaceholders = { Placeholder.Type.PanelNoText };
            return GetCombinedStdPlaceholderList(notSupportedPlaceholders);
        }

        /// <summary>
        /// Returns a new list on every call, and the same list feeds GetTkdCode, so keep the two in
        /// step.
        /// </summary>
        public override System.Collections.Generic.List<EventCodes> GetSupportedEventCodes()
        {
            return new System.Collections.Generic.List<EventCodes>(new EventCodes[] {
                EventCodes.Alle_Ereignisse,
                EventCodes.Alarme,
                EventCodes.Störungen,
                EventCodes.Abschaltungen,
                EventCodes.Aktivierungen,
                EventCodes.TechnischeMeldungen,
                EventCodes.Voralarme,
                EventCodes.Sabotage,
                EventCodes.Hinweise
            });
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            // Starts from the base device types and appends these in order.
            System.Collections.Generic.List<DeviceType> supportedTypes = base.GetSupportedDeviceTypes();

            supportedTypes.Add(DeviceType.DEV_LOESCH);
            supportedTypes.Add(DeviceType.DEV_UE);
            supportedTypes.Add(DeviceType.DEV_NETZ);
            supportedTypes.Add(DeviceType.DEV_TUER);
            supportedTypes.Add(DeviceType.DEV_USER);
            supportedTypes.Add(DeviceType.DEV_AE);
            supportedTypes.Add(DeviceType.DEV_AK);
            supportedTypes.Add(DeviceType.DEV_LB);
            supportedTypes.Add(DeviceType.DEV_SYS);
            supportedTypes.Add(DeviceType.DEV_OUT);
            supportedTypes.Add(DeviceType.DEV_LPT);
            supportedTypes.Add(DeviceType.DEV_LOOP);
            supportedTypes.Add(DeviceType.DEV_EARTH);
            supportedTypes.Add(DeviceType.DEV_BFST);
            supportedTypes.Add(DeviceType.DEV_FSD);
            supportedTypes.Add(DeviceType.DEV_AKKU);
            supportedTypes.Add(DeviceType.DEV_FSE);

            return supportedTypes;
        }

        public override System.Collections.Generic.List<InputSettingsDefinition> GetSupportedInputSettings()
        {
            // These entries are appended after the base settings. The three bits sharing first
            // argument 1 use masks 0x02, 0x08 and 0x10, so they occupy distinct bits. The fourth
            // uses mask 0x08 with argument 2, and the version value uses argument 3.
            System.Collections.Generic.List<InputSettingsDefinition> result = base.GetSupportedInputSettings();

            result.Add(InputSettingsFactory.CreateDummyBitSetting(1, 1 << 1, (_Text)"SettingMxUserResetRemovesEvents", "")); //hex 2 -> 10
            result.Add(InputSettingsFactory.CreateDummyBitSetting(1, 1 << 3, (_Text)"SettingMxHandleFSEAsZoneEvent", "")); //hex 8 -> 1000
            result.Add(InputSettingsFactory.CreateDummyBitSetting(1, 1 << 4, (_Text)"SettingMxClearEventsBeforeStatusRequest", "")); //hex 10 -> 10000 
            result.Add(InputSettingsFactory.CreateDummyBitSetting(2, 1 << 3, (_Text)"SettingMxReadZoneFromTextField", "")); //hex is 8 -> 1000
            result.Add(InputSettingsFactory.CreateDummyValueSetting(3, (_Text)"SettingMxProtocolVersion", "")); //value range 0x02 is MX+ and 0x00 is MX

            return result;
        }

        /// <summary>
        /// The protocol requires a device address, and DefaultAddress returns 95.
        /// </summary>
        public override bool ProtocolNeedsAddress
        {
            get { return true; }
        }

        public override byte DefaultAddress
        {
            get { return 95; }
        }
    }
}
