using System;
using System.Collections.Generic;

using EspaProgWin.DataClasses;
using EspaProgWin.TextImport;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.Protocol.Settings.InputSettings;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Protocol {
    /// <summary>
    /// Each protocol should implement this interface to support uniform access to protocol specific data and features.
    /// Such a component is called data provider. An implementation is specific for one particular protocol family. 
    /// Additional variations can be supported since data providers have access to selected protocol's parameters.
    /// 
    /// Data providers are produced by corresponding library's factory class - a protocol data selector implementation.
    /// </summary>
    public interface IProtocolSpecificDataProvider {
        //language string properties
        string LanguageString { get; set; }
        //general properties
        ushort DefaultTextWaitTime { get; }
        bool ProtocolNeedsTextWaitTime { get; }
        bool ProtocolNeedsTimezone { get; }
        bool ProtocolNeedsAddress { get; }
        string DefaultTextRule { get; }
        byte DefaultAddress { get; }

        //experimental methods  do NOT use
        byte[] GetTkdHeader();
        byte[] GetTkdAllgemein();
        byte[] GetTkdCode();
        byte[] GetTkdCharSet();
        byte[] GetTkdSysText();
        byte[] GetTkdCodeText();

        TKDSio GetBMZSio();
        /// <summary>
        /// Transfers protocol specific configuration data in the global Espa configuration. Thsi might be character 
        /// conversion tables, default values of output settings etc.
        /// </summary>
        /// <param name="_espaConfig"></param>
        void SetDeviceSpecificConfig(EspaConfig _espaConfig);
        /// <summary>
        /// Return a List of Character conversions used by this device. This must be in the device specific
        /// character set and cannot use any placeholders or proprietary language mechanisms.
        /// </summary>
        /// <returns>an empty list, if no character convwersion are defined</returns>
        List<CharacterConversion> GetDeviceSpecificCharacterConversions();
        /// <summary>
        /// Get a list of all supported placeholders for text tranfer
        /// </summary>
        /// <returns>An empty list is returned, if no placeholder are supported</returns>
        List<Placeholder.Type> GetSupportedTextPlaceholder();
        /// <summary>
        /// Get a list of all opproved text importer for this protocol
        /// </summary>
        /// <returns>Null cannot be returnd. Empty list indicates, that no text import is supported. 
        /// If more than one text importer is in the list, a corresponding menu items are created
        /// automatically (e.g. DTP imports under "import" → "Esser EL 127" in DTP files)</returns>
        List<ITextImport> GetAvaliableTextImporter();
        List<DeviceType> GetSupportedDeviceTypes();
        List<EventCodes> GetSupportedEventCodes();
        List<InputSettingsDefinition> GetSupportedInputSettings();
    }
}
