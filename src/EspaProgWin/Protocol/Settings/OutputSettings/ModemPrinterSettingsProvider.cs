/*
 * Describes an output target that has no extra settings but requires a target value, captioned
 * with the titCallingNumber text and with no hint. Serial communication defaults to 9600 baud, 8
 * data bits, no parity and one stop bit.
 */
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    class ModemPrinterSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            // Each call returns a fresh empty list, so nothing a caller adds to it is kept here.
            return new List<OutputSettingsDefinition>();
        }


        public MultiLanguageString TargetTypeText
        {
            get { return MultiLanguageString.titCallingNumber; }
        }

        public MultiLanguageString TargetTypeHintText
        {
            get { return MultiLanguageString.none; }
        }

        public bool TargetRequired
        {
            // Unlike EmptyOutputSettingsProvider, this reports that a target must be given.
            get { return true; }
        }

        public SerialConfig DefaultComParameter
        {
            get { return new SerialConfig { Baudrate = 9600, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
