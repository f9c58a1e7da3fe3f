/*
 * Describes an output target that offers no settings and needs no target value. It returns an
 * empty definition list and no caption or hint text, and its serial default is 9600 baud, 8 data
 * bits, no parity and one stop bit.
 */
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    class EmptyOutputSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            return new List<OutputSettingsDefinition>();
        }


        public MultiLanguageString TargetTypeText
        {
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
            // A new SerialConfig is built on each read, so a caller that edits the returned object
            // does not change later defaults.
            get { return new SerialConfig { Baudrate = 9600, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
