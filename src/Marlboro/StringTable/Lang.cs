namespace Marlboro.StringTable
{
	// The locale codes the status and notice services take ($LANG$, '_' written '-'); a LangId converts to the
	// code of the same name, English to en.
	public enum Lang
	{
		ko,
		ko_KR,
		en,
	}
}
