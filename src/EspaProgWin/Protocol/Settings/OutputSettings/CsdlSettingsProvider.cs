/*
 * Describes the output settings of the CSDL output protocol. It offers one numeric setting, the
 * alarm type, which defaults to "1" and carries the strings "0" and "99" as its extra values. No
 * target is required, the target texts are empty, and the default serial setting is 9600 baud, 8
 * data bits, no parity and 1 stop bit.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class CsdlSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            // The list is rebuilt on every call, so each caller gets its own definition objects.
            return new List<OutputSettingsDefinition>(
                new[]
                {
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_CSDL_ALARMTYPE,
                                                    (multiLanguage._Text)"Alarm type",
                                                    OutputSettingsDefinition.DefinitionType.Number,
                                                    "1",
                                                    (multiLanguage._Text)"The CSDL Alarm type for this message",
                                                    new List<string>(new[] { "0", "99" })
                                        ),
                }
            );
        }

        public MultiLanguageString TargetTypeText
        {
            // The TargetTypeText and TargetTypeHintText properties return
            // MultiLanguageString.none, which fits TargetRequired being false below.
            get { return MultiLanguageString.none; }
        }

        public MultiLanguageString TargetTypeHintText
        {
            get { return MultiLanguageString.none; }
        }

        public bool TargetRequired
        {
            get { return false; }
        }

        public SerialConfig DefaultComParameter
        {
            // A new SerialConfig is created on each read, so changing the returned object does not
            // change the default.
            get { return new SerialConfig { Baudrate = 9600, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
