/*
 * Wraps a Sonderversion value so it shows its registered display text.
 */
namespace EspaProgWin.DataClasses
{
    public class SonderversionString : EnumToString<Sonderversion>
    {
        public SonderversionString(Sonderversion _value) : base(_value) { }
    }
}
