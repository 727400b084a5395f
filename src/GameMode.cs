/*
 * Base behaviour shared by the game modes. It decides which boxers are visible, reports round
 * state from GameManager, and drives an idle loop that alternates gestures with the default idle.
 * GameModeManager calls OnEnterMode and OnLeaveMode when it switches modes, and forwards OnUpdate
 * every frame. Entering a mode shows the boxers and, unless showToastOnEnterMode is false, queues
 * a toast task. Leaving a mode stops any wait-motion coroutines that ApplyWaitMotion started.
 * Subclasses override the virtual flags and hooks, and the Back, Backup and Restore members
 * default to false, null and nothing.
 */
using UnityEngine;
using Champion.SceneManagement;

public class GameMode : MonoBehaviour, Champion.IBackable, Champion.IBackupable
{
    /// <summary>
    /// The pool of clip names that GetRandomGesture picks from, each with equal chance.
    /// </summary>
    protected static string[] random_gestures = new string[] { "Gesture_Performance01","Gesture_Performance02",
                                                               "Gesture_performance04","Gesture_Performance06" ,
                                                               "Gesture_Provoke01","Gesture_Relax_01" };

    /// <summary>
    /// Picks a gesture at random and redraws until it differs from the target's current animation,
    /// so the result is never the clip the target is already playing. Returns an empty string if
    /// the pool is null or empty.
    /// </summary>
    protected string GetRandomGesture(Character target)
    {
        if (random_gestures == null || random_gestures.Length <= 0)
            return string.Empty;

        // The integer overload of Random.Range excludes its maximum, so the index always falls
        // between 0 and Length - 1.
        var random_gesture_anim = random_gestures[UnityEngine.Random.Range(0, random_gestures.Length)];

        while( random_gesture_anim.Equals(target.curAnimName) )
        {
            random_gesture_anim = random_gestures[UnityEngine.Random.Range(0, random_gestures.Length)];
        }

        return random_gesture_anim;
    }

    public virtual bool isShowPlayer { get { return true; } }
    public virtual bool isShowEnemy { get { return false; } }
    public virtual bool isCheckTutorial { get { return true; } }
    public virtual bool useVibrateInGame { get { return true; } }
    public virtual bool showToastOnEnterMode { get { return true; } }

    /// <summary>
    /// Each round flag is false when no GameManager instance is available; otherwise it asks
    /// GameManager whether it is in the matching RoundState.
    /// </summary>
    public virtual bool rounding { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.Rounding); } }
    public virtual bool roundPaused { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundPaused); } }
    public virtual bool roundEnd { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundEnd); } }

    public virtual bool practicing { get { return false; } }
    
    [SerializeField]
    protected string cameraMode;
    public string cameraModeName { get { return cameraMode; } }

    protected Coroutine playerCoroutine;
    protected Coroutine enemyCoroutine;
    
    protected GameType _modeId;
    /// <summary>
    /// Subclasses pass their GameType here. GameModeManager keys its mode table on this id, and
    /// OnExhibitionMotion switches on it.
    /// </summary>
    public GameMode(GameType _id)
    {
        _modeId = _id;
    }

    public GameType ModeId { get { return _modeId; } }

    public virtual bool pausable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Turns the player's and enemy's GameObjects on or off from isShowPlayer and isShowEnemy, and
    /// skips any boxer that is missing.
    /// </summary>
    public virtual void ShowBoxers()
    {
        if (GameManager.player != null)
            GameManager.player.cachedGameObject.SetActive(isShowPlayer);
        
        if (GameManager.enemy != null)
            GameManager.enemy.cachedGameObject.SetActive(isShowEnemy);
    }

    /// <summary>
    /// Shows the boxers, then has GameModeManager apply a camera. With no name given,
    /// ApplyCameraMode reads the manager's current mode, so this relies on the manager already
    /// pointing at this mode.
    /// </summary>
    public virtual void Initialization()
    {
        ShowBoxers();

        if (MonoSingleton<GameModeManager>.available)
            MonoSingleton<GameModeManager>.instance.ApplyCameraMode();
    }

    public virtual void PreProcessor()
    {
    }

    public virtual void OnEnterMode()
    {
        ShowBoxers();
        if (showToastOnEnterMode)
            MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new ToastTask(new ImmediateTrigger(), SerialTaskPriority.ShowToast));
    }

    /// <summary>
    /// Stops both wait-motion coroutines. Overrides should call base so that no gesture loop
    /// outlives the mode.
    /// </summary>
    public virtual void OnLeaveMode()
    {
        ResetWaitMotion();
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual bool DismissMode()
    {
        return true;
    }

    /// <summary>
    /// Returns early when no GameManager instance exists; otherwise it resets the idle animation of
    /// each boxer that is present.
    /// </summary>
    protected void ApplyDefaultIdle()
    {
        if (!MonoSingleton<GameManager>.available)
            return;

		if (GameManager.player != null)
			GameManager.player.ResetIdleAnimation();

		if (GameManager.enemy != null)
			GameManager.enemy.ResetIdleAnimation();
    }

    protected virtual void ResetWaitMotion()
    {
        ResetWaitMotion(BoxerTargetType.All);
    }

    protected virtual void ApplyWaitMotion()
    {
        ApplyWaitMotion(BoxerTargetType.All);
    }

    /// <summary>
    /// BoxerTargetType is tested as bit flags: the PC bit stops the player coroutine and the NPC
    /// bit stops the enemy one. Each field is cleared so that a later call does not stop the same
    /// coroutine again.
    /// </summary>
    protected virtual void ResetWaitMotion(BoxerTargetType target)
    {
        if ((target & BoxerTargetType.PC) != 0 && playerCoroutine != null)
        {
            StopCoroutine(playerCoroutine);
            playerCoroutine = null;
        }
        if ((target & BoxerTargetType.NPC) != 0 && enemyCoroutine != null)
        {
            StopCoroutine(enemyCoroutine);
            enemyCoroutine = null;
        }
    }

    /// <summary>
    /// Resets first so that at most one exhibition coroutine runs per boxer. It then starts one for
    /// each selected boxer that exists, using the idle duration from Constants.
    /// </summary>
    protected virtual void ApplyWaitMotion(BoxerTargetType target)
    {
        ResetWaitMotion(target);

		float idle_duration = MonoSingleton<Constants>.instance._ExhibitionIdleDuration;
		if (GameManager.player != null && (target & BoxerTargetType.PC) != 0)
			playerCoroutine = StartCoroutine(OnExhibitionMotion(GameManager.player, idle_duration));
		if (GameManager.enemy != null && (target & BoxerTargetType.NPC) != 0)
			enemyCoroutine = StartCoroutine(OnExhibitionMotion(GameManager.enemy, idle_duration));
    }

    /// <summary>
    /// Runs only for the listed wait and exhibition modes; for any other ModeId the coroutine ends
    /// at once. The player opens with a gesture and the enemy with its default idle, and both then
    /// alternate forever. Example: with an idle_duration of 3 and a 2-second gesture, the player
    /// runs gesture 2s, idle 3s, gesture 2s, while the enemy runs idle 3s, gesture 2s, idle 3s.
    /// </summary>
    System.Collections.IEnumerator OnExhibitionMotion(Character target, float idle_duration)
    {
        bool isRandomGesture = false;

        switch (ModeId)
        {
            case GameType.RevengeWaitMode:
            case GameType.RankerMatchWaitMode:
            case GameType.ReplayWaitMode:
            case GameType.SocialMatchWaitMode:
            case GameType.ArcadeExhibitionMode:
            case GameType.ClanWaitMode:
            case GameType.EventWaitMode:
            {
                if (GameManager.IsPlayer(target))
                {
                    target.Idle(GetRandomGesture(target));
                    isRandomGesture = true;
                }
                else
                {
                    target.Idle(target.defaultIdleAnimName);
                    isRandomGesture = false;
                }

                yield return new WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
                // Flips the flag so that the loop below plays the other kind of motion next.
                isRandomGesture = !isRandomGesture;

                while (true)
                {
                    target.Idle(isRandomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
                    yield return new WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
                    isRandomGesture = !isRandomGesture;
                }
            }
        }
    }

    /// <summary>
    /// Looks up the clip named by curAnimName on the target's Animation component and returns its
    /// length in seconds.
    /// </summary>
    protected float GetCurrentAnimLength(Character target)
    {
        return target.GetComponent<Animation>()[target.curAnimName].length;
    }
	
	public virtual void SetGameSpeedBoost(bool enable)
	{
	}

    /// <summary>
    /// Returns the scene's background name, or an empty string for a null scene; MenuMode overrides
    /// this.
    /// </summary>
    public virtual string GetBackgroundName(GameSceneData scene)
    {
        if (scene != null)
            return scene.backgroundName;
        return string.Empty;
    }

    #region IBackable
    public virtual bool Back()
    {
        return false;
    }

    public virtual void Next()
    {
    }
    #endregion

    #region IBackupable

    /// <summary>
    /// By default a mode keeps no backup state: Backup returns null and Restore ignores its
    /// argument.
    /// </summary>
    public virtual Champion.IBackup Backup()
    {
        Champion.IBackup result = null;
        return result;
    }

    public virtual void Restore(Champion.IBackup backup)
    {
    }
    #endregion
}
