namespace MaldivesUnity.Util
{
	/// <summary>
	/// The players' average evasion rate against each punch (jab, hook, uppercut), as the server
	/// gathers it from the fights (0 to 1).
	/// </summary>
	public class GameAvgEvadeData
	{
		public float JabAvgEvade;
		public float HookAvgEvade;
		public float UppercutAvgEvade;
	}
}
