using System;

namespace Marlboro.Stat
{
	// The face parts the player chose, as the server keeps them (FACE_INFO_LIST).
	[Serializable]
	public class FaceInfoStatus
	{
		public int Face_Item_ID;
		public int Hair_Item_ID;
		public int Mustache_Item_ID;
		public int Acc_Item_ID;
	}
}
