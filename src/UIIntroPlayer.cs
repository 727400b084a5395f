/*
 * Lets the player skip the intro with either the skip button or the back key. Both continue the
 * current fight round and disable the button, so a second skip is refused. Back returns false when
 * skipping is unavailable, reporting that it did not handle the key.
 */
using Champion;
using Text;
using UnityEngine;

public class UIIntroPlayer : UIPanelActivity, IBackable
{
	[SerializeField]
	protected UIButton _skipButton;

	private bool canSkip
	{
		get
		{
			return _skipButton != null && _skipButton.isEnabled;
		}
		set
		{
			if (_skipButton != null)
			{
				_skipButton.isEnabled = value;
			}
		}
	}

	public bool Back()
	{
		if (!canSkip)
		{
			return false;
		}

		OnSkipClick();
		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		canSkip = true;
		if (_skipButton != null) _skipButton.isEnabled = true;
	}

	public void OnSkipClick()
	{
		FightMode gameMode = MonoSingleton<GameModeManager>.instance.curGameMode as FightMode;

		if (gameMode == null)
		{
			return;
		}

		gameMode.OnContinueRound();
		canSkip = false;
	}
}
