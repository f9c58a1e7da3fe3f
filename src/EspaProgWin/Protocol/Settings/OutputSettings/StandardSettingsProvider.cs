/*
 * Returns the three settings shared by all output protocols: a text rule that replaces the
 * standard message text, and two text lines for the markers of arriving and departing events. Each
 * marker carries the value "10" as its extra value. No target is required, the target texts are
 * empty, and the default serial setting is 9600 baud, 8 data bits, no parity, 1 stop bit and a
 * MinDelay of 0.
 */
using System;
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using IntelHexComm.Structures;


namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    /// <summary>
    /// Provider for settings that are used by the standard ESPA protocol.
    /// </summary>
    public class StandardSettingsProvider : IOutputSettingsProvider
    {
        public List<OutputSettingsDefinition> GetSupportedOutputSettings()
        {
            List<OutputSettingsDefinition> list = new List<OutputSettingsDefinition>(
                new OutputSettingsDefinition[]
                {
                    new OutputSettingsDefinition(
                        SettingsId.OUTPUTSETTINGS_MESSAGE_TEXT, 
                        (string)(multiLanguage._Text)"Meldetext" + " " + (string)(multiLanguage._Text)"Standard Text überschreiben", 
                        OutputSettingsDefinition.DefinitionType.Textrule,
                        "",
                        (multiLanguage._Text)"A Textrule for the message body"),

                    new OutputSettingsDefinition(
                        SettingsId.OUTPUTSETTINGS_APPEARANCE_TEXT, 
                        (multiLanguage._Text)"Kennzeichen Kommend-Ereignis", 
                        OutputSettingsDefinition.DefinitionType.Textline,
                        "",
                        (multiLanguage._Text)"Kennzeichen für das Auftreten (Kommen) oder Verschwinden (Gehen) des Ereignisses.",
                        new List<string>(new string[] { "10" })), 

                    new OutputSettingsDefinition(
                        SettingsId.OUTPUTSETTINGS_DISAPPEARANCE_TEXT, 
                        (multiLanguage._Text)"Kennzeichen Gehend-Ereignis", 
                        OutputSettingsDefinition.DefinitionType.Textline,
                        "",
                        (multiLanguage._Text)"Kennzeichen für das Auftreten (Kommen) oder Verschwinden (Gehen) des Ereignisses.",
                        new List<string>(new string[] { "10" }))
                });

            // The list is built anew on every call, so callers can change it without affecting
            // other callers.
            return list;
        }

        /// <summary>
        /// Type of the target device (e.g. modem or printer)
        /// </summary>
        public multiLanguage.MultiLanguageString TargetTypeText
        {
            get 
            {
                return multiLanguage.MultiLanguageString.none;
            }
        }

        /// <summary>
        /// Description about the target type (e.g. required modem init AT command)
        /// </summary>
        public multiLanguage.MultiLanguageString TargetTypeHintText
        {
            get 
            {
                return multiLanguage.MultiLanguageString.none;
            }
        }

        /// <summary>
        /// A value that indicates whether a target must be selected for a protocol.
        /// </summary>
        public bool TargetRequired
        {
            get 
            {
                return false;
            }
        }

        public SerialConfig DefaultComParameter
        {
            get
            {
                // The only default here that sets MinDelay, explicitly to 0. The other providers
                // leave it at its default value.
                return new SerialConfig() { Baudrate = 9600, DataBits = 8, ParityBits = ParityBits.none, StopBits = StopBits.one, MinDelay = 0 };
            }
        }
    }
}
