/*
 * Describes the output settings of the ESPA-X protocol. There are seven definitions: selections
 * for the signal, priority, ward and bed, a number for the transmission attempts, and text lines
 * for the calling number and calling name. Each selection defaults to the first entry of its list,
 * and each description names the tag the value corresponds to. A target, either a calling number
 * or a group, is required, and the default serial setting is 115200 baud, 8 data bits, no parity
 * and 1 stop bit.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    class EspaXSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            // A new list is built on each call, so callers can change it freely.
            return new List<OutputSettingsDefinition>(
                new[]
                {
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_SIGNAL,
                                                  (multiLanguage._Text)"ESPA-X Signal",
                                                  OutputSettingsDefinition.DefinitionType.Selection,
                                                  "1 (Standard)", (multiLanguage._Text)"The ESPA-X call signal used for this message (<CP-SIGNAL>)",
                                                  new List<string>(new[] { "1 (Standard)", "2 (Urgent)", "3 (Emergency)", "4 (Special)" })
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_PRIORITY,
                                                  (multiLanguage._Text)"ESPA-X Priority",
                                                  OutputSettingsDefinition.DefinitionType.Selection,
                                                  "1 (Emergency)", (multiLanguage._Text)"The ESPA-X priority used for this message (<CP-PRIO>)",
                                                  new List<string>(new[] { "1 (Emergency)", "2 (High)", "3 (Medium)", "4 (Standard)", "5 (Low)" })
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_ATTEMPTS,
                                                  (multiLanguage._Text)"ESPA-X Attempts",
                                                  OutputSettingsDefinition.DefinitionType.Number,
                                                  "1", (multiLanguage._Text)"The Number of transmission attempts (<CP-ATTEMPTS>)"
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_CALLINGNO,
                                                  (multiLanguage._Text)"ESPA-X Calling number",
                                                  OutputSettingsDefinition.DefinitionType.Textline,
                                                  "", (multiLanguage._Text)"The sender number (<CP-CALLINGNO>)",
                                                  new List<string>(new[] { "16" })
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_CALLINGNAME,
                                                  (multiLanguage._Text)"ESPA-X Calling name",
                                                  OutputSettingsDefinition.DefinitionType.Textline,
                                                  "Brandmelderzentrale", (multiLanguage._Text)"The sender name (<CP-CALLINGNAME>)",
                                                  new List<string>(new[] { "24" })
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_WARD,
                                                  (multiLanguage._Text)"ESPA-X Ward",
                                                  OutputSettingsDefinition.DefinitionType.Selection,
                                                  "0 (None)", (multiLanguage._Text)"The ward number (<CP-WARD>)",
                                                  new List<string>(new[] { "0 (None)", "1 (Zone)", "2 (Detector)" })
                                     ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPAX_BED,
                                                  (multiLanguage._Text)"ESPA-X Bed",
                                                  OutputSettingsDefinition.DefinitionType.Selection,
                                                  "0 (None)", (multiLanguage._Text)"The bed number (<CP-BED>)",
                                                  new List<string>(new[] { "0 (None)", "1 (Zone)", "2 (Detector)" })
                                     ),
                }
            );
        }


        public MultiLanguageString TargetTypeText
        {
            // The target may be a calling number or a group. The hint text explains how a group
            // number is given, in parentheses.
            get { return MultiLanguageString.titCallingNumberOrGroup; }
        }

        public MultiLanguageString TargetTypeHintText
        {
            get { return MultiLanguageString.infGroupNumberInParenthesis; }
        }

        public bool TargetRequired
        {
            get { return true; }
        }

        public SerialConfig DefaultComParameter
        {
            // A new configuration is created on each read, so changing the result does not affect
            // later reads.
            get { return new SerialConfig { Baudrate = 115200, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
