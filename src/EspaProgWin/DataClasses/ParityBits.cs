/*
 * Parity choices for a serial line, each with a fixed integer value.
 */
namespace EspaProgWin.DataClasses
{
	public enum ParityBits : int
	{
		even = 101,
		odd = 111,
		none = 110,
		zero = 48,
		one = 49
	}
}
