/*
 * Gear modify screen mode. It tracks in isOn whether it is entered and stores a menuMode set from
 * outside. After the first scene change that follows entry, it sends the ModifyAni event to the
 * gear objects.
 */
using UnityEngine;

public class GearModifyMode : GameMode
{
	public GearModifyMode()
		: base(GameType.GearModifyMode)
	{	
	}

    eMenuMode _menuMode;
    public eMenuMode menuMode { get { return _menuMode; } }

    public void SetMenuMode(eMenuMode mode)
    {
        _menuMode = mode;
    }
	
	public bool isOn;

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		
		isOn = true;

		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

	/// <summary>
	/// Removes itself before sending, so the event fires once per entry.
	/// </summary>
	void OnSceneChangeEnd(Champion.SceneManagement.GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;

		GearObjectController.SendEvent("ModifyAni");
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
		
		isOn = false;
	}
}
