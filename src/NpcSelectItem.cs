/*
 * A selectable opponent slot. It shows an NPC picture and reports clicks to the owner's callback.
 * On select or deselect it toggles its highlight and its position tween, and sends SELECT or
 * DESELECT to its PlayMaker FSM. The item never selects itself: the owner decides and calls
 * OnSelectAnimation, so keeping a single selection is the owner's job.
 */
using System;
using Text;
using UnityEngine;

public class NpcSelectItem : MonoBehaviour
{
	[SerializeField]
	private PlayMakerFSM _fsm;

	[SerializeField]
	private UITexture _npcTexture;

	[SerializeField]
	private GameObject _select;

	private TweenPosition _tweenPositon;

	private bool isSelected;

	private Action<NpcSelectItem> _onSelect;

	public NpcCharacterData _npc
	{
		get;
		protected set;
	}

	public void Init(NpcCharacterData npc, Action<NpcSelectItem> onSelect)
	{
		// With a null npc the item keeps no data and no callback, so its clicks do nothing.
		if (npc == null)
		{
			return;
		}

		_npc = npc;
		_onSelect = onSelect;
		_npcTexture.mainTexture = MonoSingleton<Npc>.instance.GetNpcImage(_npc.npcID);
		_tweenPositon = GetComponentInChildren<TweenPosition>();

		UIRefresh();
	}

	public void OnClickItem()
	{
		if (isSelected)
		{
			return;
		}

		if (_onSelect != null)
		{
			_onSelect(this);
		}
	}

	public void OnSelectAnimation()
	{
		// These guards send each FSM event only once for each real change of state.
		if (isSelected)
		{
			return;
		}

		isSelected = true;

		UIRefresh();
		TweenEnable(true);

		_fsm.SendEvent("SELECT");
	}

	public void OnDeselectAnimation()
	{
		if (!isSelected)
		{
			return;
		}

		isSelected = false;

		UIRefresh();
		TweenEnable(false);

		_fsm.SendEvent("DESELECT");
	}

	private void UIRefresh()
	{
		_select.SetActive(isSelected);
	}

	private void TweenEnable(bool enable)
	{
		if (_tweenPositon == null)
		{
			return;
		}
		_tweenPositon.enabled = enable;
	}
}
