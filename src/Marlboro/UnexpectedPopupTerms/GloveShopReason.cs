namespace Marlboro.UnexpectedPopupTerms
{
	// Why the glove sale is offered (a glove sale popup's value): at login, for a score, for a stage.
	public enum GloveShopReason
	{
		Login,
		Score,
		Stage,
	}
}
