/*
 * Byte-sized special-version selector; Keine is 0, and values 4 to 6 are unassigned.
 */
namespace EspaProgWin.DataClasses
{
	public enum Sonderversion : byte
	{
		Keine = 0,
		BeepCodeKommendGehend = 1,
		PriorityKommendGehend = 2,
		Valdavia = 3,
		ValdaviaItalien = 7,
		DP6000 = 8,
		DP6000MitGrp = 9,
		WinkelLichtruf = 10,
		HospiCall = 11,
		ELSOLichtruf = 12
	}
}
