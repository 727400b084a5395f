using System;
using System.Collections.Generic;

using Marlboro.Box;
using MaldivesUnity.Util;

namespace Marlboro.UserData
{
	/// <summary>
	/// The player's reward boxes (TIMEBOX_INFO): the slots that hold the boxes won in fights, each opening
	/// until its box_time; the winning-reward points (10 open the winning box); and how many vehicle time
	/// cuts the player used today.
	/// </summary>
	public class PlayerTimeBox
	{
		/// <summary>
		/// A slot and the box it holds (box_id 0: empty). The box opens until box_time (UTC); box_state is
		/// eBoxSlotState.Expired once that time has run out (the box is ready), and ad_box says whether an
		/// ad may open it.
		/// </summary>
		public class TimeBoxData
		{
			public int slot_id;
			public int box_id;
			public int box_state;
			public DateTime box_time;
			public bool ad_box;

			public bool isEmpty
			{
				get { return this.box_id <= 0; }
			}

			/// <summary>
			/// The box's time has run out, by the server's clock.
			/// </summary>
			public bool isReady
			{
				get { return !this.isEmpty && (this.box_state == (int)eBoxSlotState.Expired || CommonUtil.IsExpired(this.box_time)); }
			}

			/// <summary>
			/// EMPTY: no box in the slot; Using: the slot holds a box.
			/// </summary>
			public bool CheckState(TimeBoxSlotState state)
			{
				switch (state)
				{
				case TimeBoxSlotState.EMPTY:
					return this.isEmpty;
				case TimeBoxSlotState.Using:
					return !this.isEmpty;
				default:
					return false;
				}
			}

			/// <summary>
			/// A box whose time ran out since the server said otherwise is ready.
			/// </summary>
			public void RefreshState()
			{
				if (this.isReady)
				{
					this.box_state = (int)eBoxSlotState.Expired;
				}
			}
		}

		public List<TimeBoxData> slot_list = new List<TimeBoxData>();
		public int winningbox_point;
		public int vehicle_use_cnt;

		/// <summary>
		/// The slots in their order, each box's state brought up to now.
		/// </summary>
		public List<TimeBoxData> GetTimeBoxList()
		{
			if (this.slot_list == null)
			{
				this.slot_list = new List<TimeBoxData>();
			}
			for (int i = 0; i < this.slot_list.Count; ++i)
			{
				this.slot_list[i].RefreshState();
			}
			return this.slot_list;
		}

		public TimeBoxData GetTimeBox(int slotId)
		{
			return this.GetTimeBoxList().Find(box => box.slot_id == slotId);
		}
	}
}
