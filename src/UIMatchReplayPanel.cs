/*
 * Shows a win or lose text effect on entry and handles the replay, exit and report buttons. The
 * game mode is captured on entry, and replay is refused when ReplayManager is unavailable or no
 * mode was captured. Exit resets replay state, restores the user profile, and returns to
 * ReplayManager's previous game type.
 */
using UnityEngine;

public class UIMatchReplayPanel : UIPanelActivity
{
	private GameMode _curGameMode;
	[SerializeField]
	protected PlayMakerFSM _textEffect;

	public override void OnEnter()
	{
		base.OnEnter();
		this._curGameMode = MonoSingleton<GameManager>.instance.curGameMode;
		this.PlayTextEffect(MonoSingleton<GameManager>.instance.isPlayerWin == true);
	}

	public override void OnExit()
	{
		this.StopTextEffect();
		base.OnExit();
	}

	public override void Refresh()
	{
	}

	protected void PlayTextEffect(bool win)
	{
		if (this._textEffect == null)
		{
			return;
		}
		string name = (!win) ? "lose" : "win";
		// Deactivating first makes the next activation a fresh enable before the win or lose event
		// is sent.
		this._textEffect.gameObject.SetActive(false);
		this._textEffect.gameObject.SetActive(true);
		this._textEffect.SendEvent(name);
	}

	protected void StopTextEffect()
	{
		if (this._textEffect == null)
		{
			return;
		}
		this._textEffect.gameObject.SetActive(false);
	}

	public void OnReplayClick()
	{
		if (MonoSingleton<ReplayManager>.available == false || this._curGameMode == null)
		{
			return;
		}
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ReplayFightMode);
		MonoSingleton<ReplayManager>.instance.Init();
	}

	public void OnExitClick()
	{
		if (MonoSingleton<GameManager>.available == false)
		{
			return;
		}
		MonoSingleton<ReplayManager>.instance.OnReset();
		ReplayService.RestoreUserProfile();
		MonoSingleton<GameManager>.instance.searchedData = null;
		MonoSingleton<GameManager>.instance.ReplayQuitGame();
		// PreGameType is read after ReplayQuitGame has run.
		MonoSingleton<GameManager>.instance.ChangeGameMode(MonoSingleton<ReplayManager>.instance.PreGameType);
	}

	public void OnReportClick()
	{
		MonoSingleton<ReplayManager>.instance.CheckCrackUserReport(false);
	}
}
