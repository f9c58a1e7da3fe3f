using System;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    /// <summary>
    /// Selector for a IOutputSettingsProvider. Optional for protocol libraries, if Output-Settings are defined.
    /// Object implementing this interface are part of the protocol module (normally only for transmission protocols).
    /// The referenced config data is based on the principles of dependency injection. 
    /// They are part of the protocol module and included in the app.config.
    /// </summary>
    public interface IOutputSettingsSelector
    {
        IOutputSettingsProvider GetOutputSettingsProvider(int _outputProtocol);
        IOutputSettingsProvider GetStandardSettingsProvider();
    }
}
