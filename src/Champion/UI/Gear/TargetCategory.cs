namespace Champion.UI.Gear
{
	/// <summary>
	/// The pieces of a gear set: NONE for gear that is no piece of the set, then the pieces in the
	/// order the set screens list them.
	/// </summary>
	public enum TargetCategory
	{
		NONE = 0,
		HAT = 1,
		ROBE = 2,
		GLOVE = 3,
	}
}
