/*
 * Base for protocol and output settings that keeps a setting's value as a string and converts it
 * to and from booleans and integers. True is recognised from three spellings: "1", the text "Ja"
 * passed through multiLanguage._Text, or Boolean.TrueString. Every other value, including the
 * empty string, counts as false.
 */
namespace EspaProgWin.Protocol.Settings
{
    public class ProtocolSettings
    {
        public ProtocolSettings()
        {
            // Starts out empty, so until it is set, ValueToInt gives 0 and ValueToBoolean gives
            // false.
            Value = "";
        }

        public string Value
        { get; set; }

        public static string ValueToBooleanString(string _valueString)
        {
            // Turns any true spelling into the converted "Ja" text. For example, "True" gives that
            // text, and "0" or "" gives the converted "Nein".
            if (_valueString == "1" || _valueString == (string)(multiLanguage._Text)"Ja" || _valueString == System.Boolean.TrueString)
                return (string)(multiLanguage._Text)"Ja";
            else
                return (string)(multiLanguage._Text)"Nein";
        }

        public static string BooleanStringToValueString(string _boolString)
        {
            // Maps the same spellings to the stored form "1", and every other value to "0".
            if (_boolString == "1" || _boolString == (string)(multiLanguage._Text)"Ja" || _boolString == System.Boolean.TrueString)
                return "1";
            else
                return "0";
        }

        public void SetValueFromBoolean(bool _boolValue)
        {
            if (_boolValue)
                Value = "1";
            else
                Value = "0";
        }

        public bool ValueToBoolean()
        {
            if (Value == "1" || Value == (string)(multiLanguage._Text)"Ja" || Value == System.Boolean.TrueString)
                return true;
            else
                return false;
        }

        public int ValueToInt()
        {
            int result = 0;
            // TryParse sets result to 0 on failure, so an empty or non-numeric Value such as "12a"
            // returns 0.
            int.TryParse(Value, out result);
            return result;
        }
    }
}
