/*
 * Maps one boolean setting onto the bits of its mask within a configuration word.
 */
namespace EspaProgWin.Protocol.Settings.InputSettings
{
    public class BitInputSetting : InputSettingsDefinition
    {
        public BitInputSetting(string _name, int _index, uint _bitmask, string _text, string _hint)
            : base(_name, DefinitionType.Bit, _index, _bitmask, _text, _hint )
        {
        }

        public override uint GetValueBasedOnPrevious(uint _prevValue)
        {
            uint newValue = ValueToBoolean() ? Bitmask : 0;

            // Only masked bits change: with previous 0b1010 and mask 0b0100, true gives 0b1110 and
            // false gives 0b1010. A multi-bit mask sets or clears all its bits together.
            return((_prevValue & ~Bitmask) | newValue);
        }

        public override void InitValueFromRawBytes(uint _rawBytes)
        {
            // Reads as true if any masked bit is set.
            SetValueFromBoolean((_rawBytes & Bitmask) != 0);
        }
    }
}
