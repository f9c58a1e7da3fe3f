using System;

namespace EspaProgWin.Protocol.Settings.InputSettings
{
    /// <summary>
    /// A input setting definition (may include a bit mask). NOTE: As we do currently not support definition specific
    /// messages, that contain some custom data, we cannot use dynamic objects. However, all importent data is stored
    /// in the KdfDefinition and can hence be added as member. 
    /// 
    /// If we need to support a new customized input settings definition, we might even think of subclassing it with
    /// a type that has specific functions to access the additional data.
    /// </summary>
    public abstract class InputSettingsDefinition : ProtocolSettings
    {
        public enum DefinitionType
        {
            Number, Character, Bit, Action
        }

        public DefinitionType Type { get; set; }

        /// <summary>
        /// Name of the corresponding member variable in the KDF input settings (e.g. MessageText [NICHT ÄNDERN!])
        /// </summary>
        public string MemberName { get; set; }

        public string Text { get; set; }

        public int Index { get; set; }

        public uint Bitmask { get; set; }

        /// <summary>
        /// Tooltip, wenn mit der Maus Zell in DataGrid/DataGridRow überfahren wird
        /// </summary>
        public string Hint { get; set; }

        public InputSettingsDefinition(string _name, DefinitionType _type, int _index, uint _bitmask, string _text, string _hint )
        {
            MemberName = _name;
            Type = _type;
            Index = _index;
            Bitmask = _bitmask;
            Text = _text;
            Hint = _hint;
        }

        public abstract uint GetValueBasedOnPrevious(uint _prevValue);
        public abstract void InitValueFromRawBytes(uint _rawBytes);
    }
}
