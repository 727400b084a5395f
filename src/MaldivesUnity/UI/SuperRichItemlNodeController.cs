using System;
using System.Collections.Generic;

using UnityEngine;

namespace MaldivesUnity.UI
{
	/// <summary>
	/// The super-rich items of the lobby's house background: each node (a vehicle, a staff member, a piece
	/// of the house) shows while the player uses its item. While the background is there it holds the
	/// lobby (MenuMode.SetSuperRichController), and the boxer plays no random gestures. A purchase sets
	/// isDirty, and the nodes follow the player's items again.
	/// </summary>
	public class SuperRichItemlNodeController : MonoBehaviour
	{
		[Serializable]
		public class ItemNode
		{
			public int itemID;
			public GameObject node;
		}

		/// <summary>
		/// The player's super-rich items changed since the nodes were set.
		/// </summary>
		public static bool isDirty = true;

		[SerializeField]
		private List<ItemNode> nodes = new List<ItemNode>();

		void OnEnable()
		{
			MenuMode menu = UnityEngine.Object.FindObjectOfType<MenuMode>();
			if (menu != null)
			{
				menu.SetSuperRichController(this);
			}
			this.Refresh();
		}

		void OnDisable()
		{
			MenuMode menu = UnityEngine.Object.FindObjectOfType<MenuMode>();
			if (menu != null)
			{
				menu.SetSuperRichController(null);
			}
		}

		void Update()
		{
			if (SuperRichItemlNodeController.isDirty)
			{
				this.Refresh();
			}
		}

		/// <summary>
		/// Shows the nodes of the items the player uses, hides the others.
		/// </summary>
		public void Refresh()
		{
			if (!MonoSingleton<PCDataManager>.available)
			{
				return;
			}
			PCDataManager data = MonoSingleton<PCDataManager>.instance;
			foreach (ItemNode item in this.nodes)
			{
				if (item != null && item.node != null)
				{
					item.node.SetActive(data.IsEquipSuperRich(item.itemID));
				}
			}
			SuperRichItemlNodeController.isDirty = false;
		}
	}
}
