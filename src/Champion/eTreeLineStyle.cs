namespace Champion
{
	/// <summary>
	/// The looks of a line between two skill-tree nodes: off (the next node still locked) or on.
	/// </summary>
	public enum eTreeLineStyle
	{
		Off,
		On,
	}
}
