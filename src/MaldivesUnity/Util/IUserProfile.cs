namespace MaldivesUnity.Util
{
	/// <summary>
	/// A user of a sign-in platform (a friend on it): the platform's id and the name shown.
	/// </summary>
	public interface IUserProfile
	{
		string id { get; }

		string userName { get; }
	}
}
