namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// What a JsonData node holds.
	/// </summary>
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}
}
