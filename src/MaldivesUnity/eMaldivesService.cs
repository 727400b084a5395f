namespace MaldivesUnity
{
	/// <summary>
	/// The platform events a component's method can be marked to receive ([MaldivesService(...)]).
	/// </summary>
	public enum eMaldivesService
	{
		/// <summary>
		/// After each successful server request: the player's data may have changed.
		/// </summary>
		OnRefresh,
	}
}
