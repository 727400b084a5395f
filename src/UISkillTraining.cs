/*
 * Handles the on-screen training controls: round buttons whose visibility follows show, evade and
 * guard buttons that swap sprites and forward input, and the exit and back-key flow. In practice
 * mode every command is checked against GameManager.keyRestrictions, so only the allowed command
 * goes through. Guard presses are counted, so only the last release restores character control and
 * returns the player to idle. Exit shows a quit popup and pauses the game unless a quit is already
 * under way.
 */
using UnityEngine;


public class UISkillTraining : UIPanelActivity, Champion.IBackable {
    public GameObject[] roundButtons
	{
		get { return _roundButtons; }
		set { _roundButtons = value; }
	}

    public bool show
    {
        get
        {
            return isShowRoundButtons;
        }
        set
        {
            foreach (GameObject obj in roundButtons)
            {
                obj.SetActive(value);
            }

            isShowRoundButtons = value;
        }
    }

    private bool isShowRoundButtons;
    private int guardPressCount;
    private bool quitting;
	// publics
	public GameObject[] _roundButtons;

    // Use this for initialization
    void Awake() {
        isShowRoundButtons = false;
        guardPressCount = 0;
    }
    
    public void OnLeftEvadePress() {
        UISprite sprite = roundButtons[0].GetComponentInChildren<UISprite>();
        sprite.spriteName = "LBO_Button_Control_Dodge_Active";

        // A true result means the command is blocked, so input is forwarded only when it is
        // allowed. The sprite changes either way.
        if (!this.CheckKeyRestrictions(CommandID.Evade_L))
        {
            InputManager.OnEvadeButtonPressed(true);
        }
    }

    public void OnLeftEvadeRelease() {
        UISprite sprite = roundButtons[0].GetComponentInChildren<UISprite>();
        sprite.spriteName = "LBO_Button_Control_Dodge_Normal";
    }

    public void OnRightEvadePress() {
        UISprite sprite = roundButtons[1].GetComponentInChildren<UISprite>();
        sprite.spriteName = "LBO_Button_Control_Dodge_Active";

        if (!this.CheckKeyRestrictions(CommandID.Evade_R))
        {
            InputManager.OnEvadeButtonPressed(false);
        }
    }

    public void OnRightEvadeRelease() {
        UISprite sprite = roundButtons[1].GetComponentInChildren<UISprite>();
        sprite.spriteName = "LBO_Button_Control_Dodge_Normal";
    }

    public void OnGuardPress() {
        if (GameManager.player)
        {
			// Character control input stays off while guarding. OnGuardRelease switches it back
			// on.
			MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
            
            if (!this.CheckKeyRestrictions(CommandID.Block))
            {
                GameManager.player.Command(CommandID.Block, string.Empty);
            }
        }
        
        // Counts overlapping presses. With two touches, the first release sees 2 and only
        // decrements. The second release sees 1, restores control and leaves 0.
        guardPressCount++;
		InputManager.OnButtonPressed();
    }

    public void OnGuardRelease() {
        if(GameManager.player && guardPressCount == 1)
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
            
            // Idle is sent only while the boxer is still in Block, so a release does not replace a
            // different state entered since the press.
            if (!this.CheckKeyRestrictions(CommandID.Idle)
                && GameManager.player.CheckState(BoxerState.Block))
            {
                GameManager.player.Command(CommandID.Idle, string.Empty);
            }
        }

        guardPressCount--;
    }

    private bool CheckKeyRestrictions(CommandID id)
    {
        // Outside practice mode, or with no restriction set, every command passes. Otherwise only
        // the command equal to keyRestrictions passes. For example, a restriction of Block lets
        // Block through but stops Evade_L.
        if(GameManager.practiceMode
            && GameManager.keyRestrictions != CommandID.None
            && GameManager.keyRestrictions != id)
        {
            return true;
        }

        return false;
    }

    public override void OnExit()
	{
		// While quitting, the popup and pause are skipped. The flag is cleared afterwards, so a
		// later exit asks again.
		if( MonoSingleton<GameManager>.instance != null && !quitting )
		{
            // Confirming runs ForceQuitGame. Cancelling resumes the game that is paused just
            // below.
            UIPopupUtil.ShowCommonPopup(
                "Quit",
                "Quit?",
                true,
                ForceQuitGame,
                () => { MonoSingleton<GameManager>.instance.Resume(); },
                null,
                null
            );

			MonoSingleton<GameManager>.instance.Pause();
		}

		quitting = false;
		InputManager.OnButtonPressed();
		base.OnExit();
	}


	// The back key asks as the Exit button does, and the ring stays; once Yes quits, the scene goes back.
	public bool Back()
	{
		// Returns false while quitting, so the key is not reported as handled. Otherwise the exit
		// prompt runs and Back returns true.
		if (quitting)
		{
			return false;
		}
		OnExit();
		return true;
	}

	public void ForceQuitGame()
	{
		// Setting this first makes the next OnExit skip the popup and makes Back return false
		// until OnExit clears it.
		quitting = true;
		MonoSingleton<GameManager>.instance.Resume(false);
        MonoSingleton<GameManager>.instance.DismissMode();
    }
}
