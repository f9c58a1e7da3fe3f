/*
 * Pairs a settings id with an offset and a length, and inherits the string Value from
 * ProtocolSettings.
 */
using IntelHexComm.Structures;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class OutputSetting : ProtocolSettings
    {
        public SettingsId SettingsId
        { get; set; }

        public int Offset
        { get; set; }
        public int Length
        { get; set; }
    }
}
