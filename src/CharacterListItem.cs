using UnityEngine;

/// <summary>
/// An NPC of an arcade opponent group on the world map: its name, a lock until the player unlocks
/// it, a cleared mark, a boss frame for the group's last NPC, and the selection frame. A tap asks
/// the group to select it. PlayClear and PlayUnlock show the marks after a won fight and tell the
/// world map when they have played.
/// </summary>
public class CharacterListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private GameObject lockObject;

	[SerializeField]
	private GameObject clearMark;

	[SerializeField]
	private GameObject bossFrame;

	[SerializeField]
	private GameObject selectFrame;

	/// <summary>
	/// The time the clear and unlock marks take to play.
	/// </summary>
	[SerializeField]
	private float markTime = 0.5f;

	private UINpcGroup group;

	public NpcCharacterData npcData { get; private set; }

	public bool isBoss { get; private set; }

	public bool isUnlocked
	{
		get { return npcData != null && MonoSingleton<PCDataManager>.instance.isUnlockNpc(npcData.npcID); }
	}

	public bool isCleared
	{
		get { return npcData != null && MonoSingleton<PCDataManager>.instance.IsClearNpc(npcData.npcID); }
	}

	public static CharacterListItem Create(GameObject prefab, UINpcGroup owner, NpcCharacterData data, Transform parent, bool boss)
	{
		CharacterListItem item = GameObjectUtils.AttatchObject<CharacterListItem>(parent, prefab);
		if (item != null)
		{
			item.name = string.Format("Npc_{0}", data.npcID);
			item.Init(owner, data, boss);
		}
		return item;
	}

	public void Init(UINpcGroup owner, NpcCharacterData data, bool boss)
	{
		group = owner;
		npcData = data;
		isBoss = boss;
		RefreshToLevel();
		SetSelect(false);
	}

	/// <summary>
	/// Shows the NPC as the player's progress has it (locked, cleared).
	/// </summary>
	public void RefreshToLevel()
	{
		if (nameLabel != null)
		{
			nameLabel.text = npcData != null ? npcData.name : string.Empty;
		}
		if (lockObject != null)
		{
			lockObject.SetActive(!isUnlocked);
		}
		if (clearMark != null)
		{
			clearMark.SetActive(isCleared);
		}
		if (bossFrame != null)
		{
			bossFrame.SetActive(isBoss);
		}
	}

	/// <summary>
	/// Selects the NPC; force selects even a locked one (a tutorial picks it).
	/// </summary>
	public void Select(bool force)
	{
		if (!force && !isUnlocked)
		{
			return;
		}
		SetSelect(true);
	}

	public void Deselect()
	{
		SetSelect(false);
	}

	public void PlayClear()
	{
		if (clearMark != null)
		{
			clearMark.SetActive(false);
		}
		StartCoroutine(ShowMark(clearMark, "OnNpcClearEnd"));
	}

	public void PlayUnlock()
	{
		StartCoroutine(ShowMark(null, "OnNpcUnlockEnd"));
	}

	private System.Collections.IEnumerator ShowMark(GameObject mark, string message)
	{
		yield return new WaitForSeconds(markTime);
		RefreshToLevel();
		if (mark != null)
		{
			mark.SetActive(true);
		}
		if (MonoSingleton<UIPanelManager>.available)
		{
			MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("ArcadeWorldMap", message, null);
		}
	}

	private void SetSelect(bool select)
	{
		if (selectFrame != null)
		{
			selectFrame.SetActive(select);
		}
	}

	void OnClick()
	{
		if (group != null)
		{
			group.OnItemClick(this);
		}
	}
}
