/*
 * Rule type choices In, Out and InAndOut, numbered 0 to 2 in that order.
 */
namespace EspaProgWin.DataClasses
{
	public enum RuleTypes : int
	{
		In = 0,
		Out = 1,
		InAndOut = 2
	}
}
