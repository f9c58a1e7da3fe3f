/*
 * Describes an output target with no extra settings that requires a target value, captioned with
 * the titReceiverTarget text and with no hint. Its serial default is 115200 baud, 8 data bits, no
 * parity and one stop bit.
 */
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class SosAccessSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            return new List<OutputSettingsDefinition>();
        }


        public MultiLanguageString TargetTypeText
        {
            get { return MultiLanguageString.titReceiverTarget; }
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
            // The baud rate is higher than the 9600 used by the other providers here, and a new
            // object is returned on every read.
            get { return new SerialConfig { Baudrate = 115200, ParityBits = ParityBits.none, DataBits = 8, StopBits = StopBits.one }; }
        }
    }
}
