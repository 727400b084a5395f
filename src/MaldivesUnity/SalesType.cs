namespace MaldivesUnity
{
	/// <summary>
	/// How an in-app product is sold: a plain product, or one of the subscription passes (the bank
	/// passes bank0 to bank2, the subscription popup's offers).
	/// </summary>
	public enum SalesType
	{
		Normal,
		bank0,
		bank1,
		bank2,
	}
}
