// The currencies.
public enum eMoneyType
{
	Gold,
	Star,
	BlackGold,
	Spirit,
	Cash,
}
