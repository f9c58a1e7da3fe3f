/*
 * Supplies default protocol data for the configuration blocks and editor choices, and serves as
 * the base that protocol-specific providers override member by member. Most block getters return
 * fixed buffers from FixKdf. The system-text and code-text blocks are chosen by LanguageString,
 * and the code table is derived from the virtual GetSupportedEventCodes, so a subclass's event
 * list reaches it. Two placeholder arrays frame every combined placeholder list. The properties
 * default to no address, no text wait time and no time zone.
 */
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.TextImport;
using IntelHexComm.Structures;
using static IntelHexComm.Structures.Kdf;
using Sylelia;

namespace EspaProgWin.Protocol
{
    public class ProtocolSpecificDataProvider : IProtocolSpecificDataProvider
    {
        public virtual string LanguageString
        {
            get
            {
                return this.m_languageString;
            }
            set
            {
                this.m_languageString = value;
            }
        }
        /// <summary>
        /// Starts empty, which matches no language case, so until a language is set both text
        /// blocks fall back to German.
        /// </summary>
        string m_languageString = "";

        /// <summary>
        /// The first and last groups are kept apart so that GetCombinedStdPlaceholderList can place
        /// a subclass's extras between them.
        /// </summary>
        readonly Placeholder.Type[] stdPlaceholderFirst = 
            { 
                Placeholder.Type.Appearance, 
                Placeholder.Type.CodeText, 
                Placeholder.Type.ObjectText, 
                Placeholder.Type.ElementText
            };

        readonly Placeholder.Type[] stdPlaceholderLast = 
            { 
                Placeholder.Type.EventTime,
                Placeholder.Type.EventDate,
                Placeholder.Type.SystemTime,
                Placeholder.Type.SystemDate,
                Placeholder.Type.HexCode,
                Placeholder.Type.NewLine
            };

        public virtual byte[] GetTkdHeader()
        {
            return IntelHexComm.Structures.FixKdf.TKDHeader;
        }

        public virtual byte[] GetTkdAllgemein()
        {
            return IntelHexComm.Structures.FixKdf.TKDAllgemein;
        }

        public virtual byte[] GetTkdCode()
        {
            // Calls the virtual GetSupportedEventCodes, so an override in a subclass changes this
            // table. With the base list, six event codes are mapped one to one.
            return KdfHelper.BuildOneToOneCodeTable(GetSupportedEventCodes(), new byte[] { });
        }

        public virtual byte[] GetTkdCharSet()
        {
            return IntelHexComm.Structures.FixKdf.TKDCharSet;
        }

        public virtual byte[] GetTkdSysText()
        {
            // Matches the language string exactly and case-sensitively. "de" and "en" are built
            // from the system text tables, and "nl" and "fr-CH" return fixed buffers. Anything
            // else, such as "DE", "fr", the initial empty string or null, falls through to the
            // German block after the switch.
            switch (LanguageString)
            {
                case "de":
                    return KdfHelper.BuildKdfSysTextBlock<SystemTextEntry>('D', SystemTexte.KdfSystemTexteDe.DefSystemTexte);

                case "en":
                    return KdfHelper.BuildKdfSysTextBlock<SystemTextEntry>('D', SystemTexte.KdfSystemTexteEn.DefSystemTexte);

                case "nl":
                    return IntelHexComm.Structures.FixKdf.TKDSysTextNl;

                case "fr-CH":
                    return IntelHexComm.Structures.FixKdf.TKDSysTextFR_CH;
            }

            return KdfHelper.BuildKdfSysTextBlock<SystemTextEntry>('D', SystemTexte.KdfSystemTexteDe.DefSystemTexte);
        }

        public virtual byte[] GetTkdCodeText()
        {
            // Uses the same language selection and German fallback as GetTkdSysText but builds
            // from CodeTextEntry and the code-text tables. A language added to one switch must be
            // added to the other separately.
            switch (LanguageString)
            {
                case "de":
                    return KdfHelper.BuildKdfSysTextBlock<CodeTextEntry>('X', SystemTexte.KdfSystemTexteDe.DefCodeTexte); 

                case "en":
                    return KdfHelper.BuildKdfSysTextBlock<CodeTextEntry>('X', SystemTexte.KdfSystemTexteEn.DefCodeTexte);

                case "nl":
                    return IntelHexComm.Structures.FixKdf.TKDCodeTextNl;

                case "fr-CH":
                    return IntelHexComm.Structures.FixKdf.TKDCodeTextFR_CH;
            }

            return KdfHelper.BuildKdfSysTextBlock<CodeTextEntry>('X', SystemTexte.KdfSystemTexteDe.DefCodeTexte);
        }

        public virtual TKDSio GetBMZSio()
        {
            // Creates a fresh instance through create_struct on each call and fills in five serial
            // fields. A subclass overrides the whole method to change any of them.
            TKDSio bmzSio = Utils.create_struct<TKDSio>();
            bmzSio.Protokoll = 128;
            bmzSio.Baud = 9600;
            bmzSio.Paritaet = 0;
            bmzSio.DatenBits = 8;
            bmzSio.StopBits = 0;

            return bmzSio;
        }

        public virtual void SetDeviceSpecificConfig(EspaConfig _espaConfig)
        {
            // nothing to do, there is no device specific configuration
        }

        public virtual List<CharacterConversion> GetDeviceSpecificCharacterConversions()
        {
            return new List<CharacterConversion>();
        }

        public virtual List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            // Without extras the result is the four first-group entries followed by the six
            // last-group entries, ten in total.
            List<Placeholder.Type> supported = new List<Placeholder.Type>(stdPlaceholderFirst);
            supported.AddRange(stdPlaceholderLast);

            return supported;
        }

        public List<Placeholder.Type> GetCombinedStdPlaceholderList(IEnumerable<Placeholder.Type> _extraPlaceholder)
        {
            // The dictionary keys catch duplicates: Dictionary.Add throws ArgumentException when
            // an extra repeats a standard entry or another extra, for example when
            // Placeholder.Type.NewLine is passed. Entries are added as first group, extras, then
            // last group, and the values are copied into a new list.
            Dictionary<Placeholder.Type, Placeholder.Type> supported = new Dictionary<Placeholder.Type, Placeholder.Type>();

            foreach(Placeholder.Type placeholder in stdPlaceholderFirst)
            {
                supported.Add(placeholder, placeholder);
            }

            foreach(Placeholder.Type placeholder in _extraPlaceholder)
            {
                supported.Add(placeholder, placeholder);
            }

            foreach(Placeholder.Type placeholder in stdPlaceholderLast)
            {
                supported.Add(placeholder, placeholder);
            }

            List<Placeholder.Type> resultingList = new List<Placeholder.Type>(supported.Values);

            return resultingList;
        }

        public virtual List<ITextImport> GetAvaliableTextImporter()
        {
            // Returns a new empty list on each call, so a caller may add to it without affecting
            // other calls.
            List<ITextImport>  importerList = new List<ITextImport>();
            return importerList;
        }

        public virtual List<DeviceType> GetSupportedDeviceTypes()
        {
            // The base offers only these two device types, and both subclasses put them first in
            // their own arrays.
            EspaProgWin.DataClasses.DeviceType[] supportedDevices = new EspaProgWin.DataClasses.DeviceType[]
                { 
                    EspaProgWin.DataClasses.DeviceType.DEV_GRPMELD, 
                    EspaProgWin.DataClasses.DeviceType.DEV_COM
                };
            return new List<DeviceType>(supportedDevices);
        }

        public virtual bool ProtocolNeedsTextWaitTime
        {
            get
            {
                return false;
            }
        }

        public virtual ushort DefaultTextWaitTime
        {
            get
            {
                return 0;
            }
        }

        public virtual List<EspaProgWin.DataClasses.EventCodes> GetSupportedEventCodes()
        {
            // Six event codes. This list also drives the base GetTkdCode table unless a subclass
            // overrides that method.
            return new System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes>(
                new EventCodes[]
                { 
                    EventCodes.Alle_Ereignisse, 
                    EventCodes.Alarme, 
                    EventCodes.Störungen, 
                    EventCodes.Abschaltungen, 
                    EventCodes.TechnischeMeldungen, 
                    EventCodes.Voralarme 
                });
        }

        public virtual bool ProtocolNeedsTimezone
        {
            get
            {
                return false;
            }
        }

        public virtual string DefaultTextRule
        {
            get
            {
                return "[C] [O] [E]";
            }
        }

        public virtual bool ProtocolNeedsAddress
        {
            get
            {
                return false;
            }
        }

        public virtual List<InputSettingsDefinition> GetSupportedInputSettings()
        {
            // A zero-length array gives an empty list, so a protocol with no input settings
            // returns no entries rather than null.
            InputSettingsDefinition[] supportedInputSettings = new InputSettingsDefinition[0];
            return new List<InputSettingsDefinition>(supportedInputSettings);
        }

        public virtual byte DefaultAddress
        {
            get
            {
                // Default address 1, the same value both subclasses write into IMTAddress.
                return 1;
            }
        }
    }
}
