/*
 * Gear management screen mode. On entry it loads the gear upgrade table through ContainerLoader if
 * that table is not loaded yet. It then waits for the scene change to finish before sending the
 * Idle event to the gear objects. isOn follows whether the mode is entered, menuMode only stores a
 * value set from outside, and Back always returns false.
 */
using UnityEngine;

public class GearManagementMode : GameMode
{
	public GearManagementMode()
		: base(GameType.GearManagementMode)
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

		if( !MonoSingleton<ContainerLoader>.instance.IsLoaded(Marlboro.GameItem.GearUpgradeTable.Instance) )
			MonoSingleton<ContainerLoader>.instance.Load(Marlboro.GameItem.GearUpgradeTable.Instance, null);

		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

	/// <summary>
	/// One-shot handler: it unsubscribes itself the first time a scene change ends after entry.
	/// </summary>
	void OnSceneChangeEnd(Champion.SceneManagement.GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;

		GearObjectController.SendEvent("Idle");
	}
	
	public override void OnLeaveMode()
	{
		base.OnLeaveMode();

		isOn = false;
	}

	#region override method : IBackable	
	public override bool Back()
	{
		return false;
	}
	#endregion override method : IBackable
}
