namespace Marlboro.StringTable
{
	// The languages of the string tables; the name is the file name (strings/<LangId>.xml, StringTable_<LangId>.xml).
	public enum LangId
	{
		NONE,
		None,
		All,
		English,
		KOREAN,
		Kor,
		ko,
		ko_KR,
		Kor_Kor,
		StringTable,
		MAX,
	}
}
