/*
 * Supplies the FS20 protocol's data to the programming tool. It starts from the base class's
 * general configuration block, turns the buffer into the TKDAllgemein structure, overrides its
 * serial and protocol fields, and writes it back as bytes. The list of supported event codes also
 * drives the generated code table. The class further declares which device types and placeholders
 * apply, plus five extra input settings, each of which switches one bit in the configuration data.
 */
using System;
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using static IntelHexComm.Structures.Kdf;
using Sylelia;
using EspaProgWin.Support.Placeholder;

namespace EspaProgWin.Protocol
{
    public class Fs20DataProvider : ProtocolSpecificDataProvider
    {
        public override byte[] GetTkdAllgemein()
        {
            // The base buffer is round-tripped through the structure so that any field not set
            // below keeps the base default.
            TKDAllgemein tkdAllgemein = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            // 44 matches the number the FS20 entry carries in DefaultProtocolDataSelector, so a
            // number lookup finds this provider again.
            tkdAllgemein.Protocol = 44;
            tkdAllgemein.SIObaud = 9600;
            // The parity is stored as the ASCII code of the character 'n'.
            tkdAllgemein.SIOparity = (byte)'n';
            tkdAllgemein.IMTAddress = 1;

            // The OR sets one bit, mask 16, and leaves the other bits of dummy[3] unchanged. It is
            // the same byte index and mask that the SettingFirstAlarmSupport input setting below
            // is declared with.
            tkdAllgemein.dummy[3] |= 16;

            return Utils.struct_to_buffer(ref tkdAllgemein);
        }

        public override byte[] GetTkdCode()
        {
            // The table is built from GetSupportedEventCodes in list order, so adding, removing or
            // reordering event codes there changes the generated code table.
            return KdfHelper.BuildOneToOneCodeTable(GetSupportedEventCodes(), new byte[] { 3, 4 });
        }

        public override List<EventCodes> GetSupportedEventCodes()
        {
            // A new list is built on every call, so callers can change it without affecting later
            // calls.
            return new List<EventCodes>(new EventCodes[]
                                            {
                                                EventCodes.Alle_Ereignisse,
                                                EventCodes.Alarme,
                                                EventCodes.GasAlarme,
                                                EventCodes.Störungen,
                                                EventCodes.Abschaltungen,
                                                EventCodes.TechnischeMeldungen,
                                                EventCodes.Voralarme,
                                                EventCodes.Aktivierungen,
                                                EventCodes.Informationen,
                                                EventCodes.TestModi,
                                                EventCodes.TestAktivierungen,
                                                EventCodes.ErstAlarmZmaZga
                                            });
        }

        public override List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            var types = new[] { Placeholder.Type.AddressText, Placeholder.Type.EventText, Placeholder.Type.TypeText, Placeholder.Type.ParentText, Placeholder.Type.GrandparentText, Placeholder.Type.ElementIdHost, Placeholder.Type.ElementIdSequenceNo };

            // The protocol-specific placeholder types are merged with the standard list by the
            // base helper, not returned alone.
            return GetCombinedStdPlaceholderList(types);
        }

        public override List<DeviceType> GetSupportedDeviceTypes()
        {
            return new List<DeviceType>(new DeviceType[]
                                            {
                                                DeviceType.DEV_GRPMELD,
                                                DeviceType.DEV_COM,
                                                DeviceType.DEV_AREA,
                                                DeviceType.DEV_BEREICH,
                                                DeviceType.DEV_OUT,
                                                DeviceType.DEV_IN,
                                                DeviceType.DEV_UE,
                                                DeviceType.DEV_BFST,
                                                DeviceType.DEV_LOESCH,
                                                DeviceType.DEV_AK,
                                                DeviceType.DEV_AKKU,
                                                DeviceType.DEV_NETZ,
                                                DeviceType.DEV_NETW,
                                                DeviceType.DEV_LOOP,
                                                DeviceType.DEV_SIEMENS_GRP
                                            });
        }

        public override List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> GetSupportedInputSettings()
        {
            // The base settings come first. The entries below are appended, so their order after
            // the base items is the order given here.
            List<EspaProgWin.Protocol.Settings.InputSettings.InputSettingsDefinition> inputSettings = base.GetSupportedInputSettings();

            inputSettings.Add(
                Settings.InputSettings.InputSettingsFactory.CreateLkgdispSetting(32u,
                                                                      (multiLanguage._Text)"SettingShowPlannumber",
                                                                      "")
            );

            inputSettings.Add(
                Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(3,
                                                                      2u,
                                                                      (multiLanguage._Text)"SettingRegisterAsFatDe",
                                                                      "")
            );

            inputSettings.Add(
                Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(3,
                                                                      8u,
                                                                      (multiLanguage._Text)"SettingExtingPreAlarm",
                                                                      "")
            );

            inputSettings.Add(
                Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(3,
                                                                      16u,
                                                                      (multiLanguage._Text)"SettingFirstAlarmSupport",
                                                                      "")
            );

            inputSettings.Add(
                Settings.InputSettings.InputSettingsFactory.CreateDummyBitSetting(4,
                                                                      2u,
                                                                      (multiLanguage._Text)"SettingMp3BehaviorForRtOff",
                                                                      "")
            );

            return inputSettings;
        }

        /// <summary>
        /// Reports that this protocol needs a timezone and an address, both fixed to true for every
        /// instance.
        /// </summary>
        public override Boolean ProtocolNeedsTimezone { get { return true; } }

        public override string DefaultTextRule
        {
            // The default text rule returned when nothing else is chosen. It is a fixed string.
            get { return "[C] [A] [E]"; }
        }

        public override Boolean ProtocolNeedsAddress { get { return true; } }
    }
}
