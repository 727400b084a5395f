namespace Marlboro.Notification
{
	/// <summary>
	/// The kinds of a boxer part's material (PartsMaterial): a plain costume material, the face's that
	/// takes the bruise decal, and the skin shaded by the body shape's matcap texture.
	/// </summary>
	public enum PartsMaterialType
	{
		Costume,
		Decal,
		Matcap,
	}
}
