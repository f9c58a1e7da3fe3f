/*
 * Describes the output settings of the classic ESPA protocol. These are four selection settings,
 * for fields 3 to 6 of an ESPA message. Each one offers "Auto", the digits 1 to 9, and a
 * translated "0 (Reserviert)" entry, and defaults to "Auto". The target is required and is
 * labelled as a calling number. The default serial setting is 1200 baud, even parity, 7 data bits
 * and 2 stop bits.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    class EspaSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            // The definitions are built on each call. The translated "Reserviert" text is resolved
            // right then, so a list built earlier keeps the language that was active when it was
            // built.
            return new List<OutputSettingsDefinition>(
                new[]
                {
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPA_BEEPCODE,
                                                 (multiLanguage._Text)"ESPA Beep code",
                                                 OutputSettingsDefinition.DefinitionType.Selection,
                                                 "Auto", (multiLanguage._Text)"The field [3] in the ESPA message",
                                                 new List<string>(new[] { "Auto", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0 (" + (string)(multiLanguage._Text)"Reserviert" + ")" })
                                    ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPA_CALLTYPE,
                                                 (multiLanguage._Text)"ESPA Call type",
                                                 OutputSettingsDefinition.DefinitionType.Selection,
                                                 "Auto", (multiLanguage._Text)"The field [4] in the ESPA message",
                                                 new List<string>(new[] { "Auto", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0 (" + (string)(multiLanguage._Text)"Reserviert" + ")" })
                                    ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPA_TXCOUNT,
                                                 (multiLanguage._Text)"ESPA TX count",
                                                 OutputSettingsDefinition.DefinitionType.Selection,
                                                 "Auto", (multiLanguage._Text)"The field [5] in the ESPA message",
                                                 new List<string>(new[] { "Auto", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0 (" + (string)(multiLanguage._Text)"Reserviert" + ")" })
                                    ),
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_ESPA_PRIORITY,
                                                 (multiLanguage._Text)"ESPA Priority",
                                                 OutputSettingsDefinition.DefinitionType.Selection,
                                                 "Auto", (multiLanguage._Text)"The field [6] in the ESPA message",
                                                 new List<string>(new[] { "Auto", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0 (" + (string)(multiLanguage._Text)"Reserviert" + ")" })
                                    ),
                }
            );
        }


        public MultiLanguageString TargetTypeText
        {
            // The target is labelled as a calling number, has no hint text, and TargetRequired
            // below is true, so every ESPA output needs a target.
            get { return MultiLanguageString.titCallingNumber; }
        }

        public MultiLanguageString TargetTypeHintText
        {
            get { return MultiLanguageString.none; }
        }

        public bool TargetRequired
        {
            get { return true; }
        }

        public SerialConfig DefaultComParameter
        {
            // The only provider here with 7 data bits, even parity and 2 stop bits. The others in
            // this document use 8 data bits, no parity and 1 stop bit.
            get { return new SerialConfig { Baudrate = 1200, ParityBits = ParityBits.even, DataBits = 7, StopBits = StopBits.two }; }
        }
    }
}
