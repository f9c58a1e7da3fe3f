using System;
using System.Collections.Generic;
using EspaProgWin.DataClasses;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    /// <summary>
    /// This interface has to be implemented for each output/transmission protocol, if the output
    /// procotol has additional settings. Implementations are products of an implementation of IOutputSettingsSelector.
    /// ClassFactory pattern is implemented by the defacto factory mechanism of IntHexComm.
    /// </summary>
    public interface IOutputSettingsProvider
    {
        List<OutputSettingsDefinition> GetSupportedOutputSettings();
        MultiLanguageString TargetTypeText { get;}
        /// <summary>
        /// Hint to the "target" field of an output. It should contain information how the target field shall
        /// be interpreted e.g. "phone number" or "mail address" etc.
        /// </summary>
        MultiLanguageString TargetTypeHintText { get; }
        /// <summary>
        /// Signals, that a "target" is mandatory
        /// </summary>
        Boolean TargetRequired { get; }

        /// <summary>
        /// A new output can created with a predefined set of defauilt interface parameters.
        /// This method defines these parameters.
        /// </summary>
        SerialConfig DefaultComParameter {get;}

    }
}
