namespace IntelHexComm.Structures
{
	/// <summary>
	/// Vorgabe-Option eines Text-Triggers (Placeholder.Type + 1)
	/// </summary>
	public enum TriggerOption : byte
	{
		TO_APPEARANCE = 14,
		TO_DISAPPEARANCE = 15
	}
}
