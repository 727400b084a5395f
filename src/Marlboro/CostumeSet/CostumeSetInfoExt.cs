using System;
using System.Collections.Generic;

namespace Marlboro.CostumeSet
{
	// A boxer's costume sets as the server sends them (COSTUME_SET_EXT): each set id with its level.
	[Serializable]
	public class CostumeSetInfoExt
	{
		public List<int> SET_ID_LIST = new List<int>();
		public List<int> SET_LEVEL_LIST = new List<int>();

		public int GetLevel(int setId)
		{
			int index = SET_ID_LIST != null ? SET_ID_LIST.IndexOf(setId) : -1;
			return index >= 0 && SET_LEVEL_LIST != null && index < SET_LEVEL_LIST.Count ? SET_LEVEL_LIST[index] : 0;
		}
	}
}
