using MaldivesUnity;
using UnityEngine;

/// <summary>
/// The photo match's wait screen (scene PhotoMatchWaitMode): the player picks its corner, its own
/// boxer or the house boxer; the server then picks the other corner (PhotoMatchManager.Prepare),
/// whose name is shown, and the bout starts (PhotoMatchFightMode). A failed pick shows the
/// server's error and the screen stays.
/// </summary>
public class UIPhotoMatchWaitPanel : UIPanelActivity
{
	[SerializeField]
	private UILabel opponentName;

	private bool requesting;

	public override void OnEnter()
	{
		base.OnEnter();
		requesting = false;
		if (opponentName != null)
		{
			opponentName.text = string.Empty;
		}
	}

	public void OnMyBoxer()
	{
		StartMatch(true);
	}

	public void OnHouseBoxer()
	{
		StartMatch(false);
	}

	private void StartMatch(bool useMyCharacter)
	{
		if (requesting)
		{
			return;
		}
		requesting = true;
		MonoSingleton<PhotoMatchManager>.instance.Prepare(useMyCharacter, delegate(MaldivesResult result)
		{
			requesting = false;
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			if (opponentName != null)
			{
				opponentName.text = MonoSingleton<PhotoMatchManager>.instance.GetEnemyName();
			}
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.PhotoMatchFightMode);
		});
	}
}
