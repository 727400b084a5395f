using UnityEngine;

namespace Marlboro.Clan
{
	/// <summary>
	/// The clan lobby's scene objects: the bunny on the right holds the box of the clan's donation level;
	/// the characters play their reactions (a donation, a reward) from their state machines.
	/// </summary>
	public static class ClanObjectController
	{
		/// <summary>
		/// Shows on every right bunny of the scene the box of the level (level n shows box n, level 0 the
		/// first box like level 1); the others are hidden.
		/// </summary>
		public static void SetRightBunnyBox(int level)
		{
			foreach (RightBunny bunny in Object.FindObjectsOfType<RightBunny>())
			{
				if (bunny._box == null || bunny._box.Length == 0)
				{
					continue;
				}
				int shown = Mathf.Clamp(level - 1, 0, bunny._box.Length - 1);
				for (int i = 0; i < bunny._box.Length; i++)
				{
					if (bunny._box[i] != null)
					{
						bunny._box[i].SetActive(i == shown);
					}
				}
			}
		}

		/// <summary>
		/// Sends the event to the state machine of every character of the scene; a machine that has no such
		/// event ignores it.
		/// </summary>
		public static void AllCharacterSendEvent(string eventName)
		{
			foreach (PlayMakerFSM fsm in Object.FindObjectsOfType<PlayMakerFSM>())
			{
				fsm.SendEvent(eventName);
			}
		}
	}
}
