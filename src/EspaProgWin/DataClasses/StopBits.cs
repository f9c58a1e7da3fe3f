/*
 * Stop bit choices one, one and a half and two, numbered 0 to 2.
 */
namespace EspaProgWin.DataClasses
{
	public enum StopBits : int
	{
		one = 0,
		onePointFive = 1,
		two = 2
	}
}
