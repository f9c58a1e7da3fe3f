/*
 * Describes the output settings of the mail output protocol. Its one setting is a text line for
 * the subject text rule, with an empty default and no extra value list. A target labelled as an
 * email address is required, and the default serial setting is 115200 baud, 8 data bits, no parity
 * and 1 stop bit.
 */
using System.Collections.Generic;
using IntelHexComm.Structures;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class MailSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            // Rebuilt on each call. The subject definition passes no extra value list, unlike the
            // ESPA-X text lines, which pass one.
            return new List<OutputSettingsDefinition>(
                new[]
                {
                    new OutputSettingsDefinition(SettingsId.OUTPUTSETTINGS_MAIL_SUBJECT_RULE,
                                                  (multiLanguage._Text)"Mail Subject",
                                                  OutputSettingsDefinition.DefinitionType.Textline,
                                                  "",
                                                  (multiLanguage._Text)"A Textrule for the email subject"
                                     ),
                }
            );
        }

        public MultiLanguageString TargetTypeText
        {
            // With TargetRequired true below, every mail output needs an address entered.
            get { return MultiLanguageString.titEmailAddress; }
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
            // Returns a new SerialConfig on each read, with the same values as the ESPA-X default.
            get { return new SerialConfig { Baudrate = 115200, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
