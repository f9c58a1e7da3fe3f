/*
 * Holds a numeric setting as decimal text and converts it back to an unsigned number.
 */
namespace EspaProgWin.Protocol.Settings.InputSettings
{
    public class NumberInputSetting : InputSettingsDefinition
    {
        public uint MaxValue { get; set; }

        public NumberInputSetting(string _name, uint _maxValue, int _index, string _text, string _hint)
            : base(_name, DefinitionType.Number, _index, 0, _text, _hint )
        {
            MaxValue = _maxValue; 
        }

        public override uint GetValueBasedOnPrevious(uint _prevValue)
        {
            uint result;

            // "12" gives 12. Text that is not a valid unsigned number, such as "", "abc" or "-1",
            // keeps the previous value instead of yielding zero.
            if (uint.TryParse(Value, out result))
            {
                return result;
            }

            return _prevValue;
        }

        public override void InitValueFromRawBytes(uint _rawBytes)
        {
            Value = _rawBytes.ToString();
        }
    }
}
