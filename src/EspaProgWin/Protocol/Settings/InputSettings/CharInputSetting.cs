/*
 * Stores a single-character setting as its character code.
 */
namespace EspaProgWin.Protocol.Settings.InputSettings
{
    public class CharInputSetting : InputSettingsDefinition
    {
        public CharInputSetting(string _name, int _index, string _text, string _hint)
            : base(_name, DefinitionType.Character, _index, 0, _text, _hint )
        {
        }

        public override uint GetValueBasedOnPrevious(uint _prevValue)
        {
            // Returns the first character's code, so "A" gives 65; an empty value gives 0, and the
            // previous value is ignored.
            if (Value.Length > 0)
            {
                return Value[0];
            }

            return 0;
        }

        public override void InitValueFromRawBytes(uint _rawBytes)
        {
            // The cast keeps only the low 16 bits of the raw value, so 0x41 becomes "A".
            Value = new string((char)_rawBytes, 1);
        }
    }
}
