namespace Champion.Advertisement
{
	/// <summary>
	/// The store a build sells through. Configuration.Market names this build's store, and an in-app
	/// item is offered only when its MarketType matches it.
	/// </summary>
	public enum MarketType
	{
		NONE = 0,
		GOOGLE = 1,
		APPLE = 2,
		ONE = 3,
	}
}
