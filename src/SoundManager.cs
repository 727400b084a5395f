/*
 * Loads the AudioController prefab and any extra named controllers, then turns game events into
 * sound cues on AudioController. Init must run first: it creates the main controller, adds an
 * AudioListener to it, applies the saved volumes and hooks scene loads so camera listeners are
 * removed. Extra controllers loaded later are tracked by name so Reset can destroy them. Looping
 * roll-up sounds are reference counted in LoopingSfxUsings. The current low-HP loop is remembered
 * in curLowHpName so that any later event can stop it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Champion.SceneManagement;

public class SoundManager {
	protected static readonly string CameraFlashName = "CameraFlash";
	protected static readonly string InGameSfxName = "Boxer_Audience";
	protected static readonly string InGameRecovery = "Heartbeat";
	protected static readonly string StepSfxName = "Step";
	
	protected static string curLowHpName = string.Empty;
	/// <summary>
	/// Counts the open PlayRollUp calls for each looping item name, so a shared loop stops only
	/// when its last user releases it.
	/// </summary>
	protected static Dictionary<string, int> LoopingSfxUsings = new Dictionary<string, int>();
	
	/// <summary>
	/// Keeps the scene-loaded handler from being added more than once when Init runs again.
	/// </summary>
	private static bool sceneEventAttached;
	/// <summary>
	/// Extra controllers, keyed by file name without case sensitivity; the main controller is not
	/// stored here.
	/// </summary>
	private static Dictionary<string, GameObject> additionalControllers = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Resource paths with an async load still pending, so a second Init for the same name does not
	/// start a duplicate load.
	/// </summary>
	private static HashSet<string> loadings = new HashSet<string>();

	#region API
	public static bool isAvailable { get { return Application.isPlaying; } }
	public static string ResourcePath { get { return "AudioController"; } }

	public static bool initialized {
		get {
			// True once any AudioController instance exists, even if it did not come from Init.
			var _instance = AudioController.DoesInstanceExist();
			return _instance != null;
		}
	}
	
	public static void Init () {
		if (initialized) return;

		// Loads from Resources at "AudioController/AudioController"; if the asset is absent, the
		// handler is still attached.
		var path = Path.Combine(ResourcePath, "AudioController");
		var asset = Resources.Load(path);
		if (asset != null)
			OnLoadDone("AudioController", asset);
			
		if (!sceneEventAttached) {
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
			sceneEventAttached = true;
		}
	}
	
	/// <summary>
	/// Uses the configured async setting; see the two-argument overload.
	/// </summary>
	public static void Init (string controllerName) {
		Init(controllerName, Champion.Util.Configuration.useLoadAsync);
	}

	public static void Init (string controllerName, bool loadAsync) {
		if (!initialized) 
			Init();

		var path = Path.Combine(ResourcePath, controllerName);
		// Returns early when the controller is already loaded or still loading, which makes
		// repeated calls cheap.
		if (additionalControllers.ContainsKey(controllerName) || loadings.Contains(path))
			return;

		if (loadAsync) {
			loadings.Add(path);
			// Passes the full resource path, while the sync branch passes the bare name;
			// OnLoadDone reduces both to the file name.
			ResourceManager.LoadAsync(path, OnLoadDone);
		} else {
			var asset = ResourceManager.Load<GameObject>(path);
			OnLoadDone(controllerName, asset);
		}
	}

	private static void OnLoadDone (string path, UnityEngine.Object asset) {
		// Captured before instantiating, so the first controller created becomes the main one
		// rather than an extra.
		bool initial = !AudioController.DoesInstanceExist();

		var prefab = asset as GameObject;
		if (prefab == null)
			return;
		
		var instance = GameObject.Instantiate(prefab) as GameObject;
		if (instance.GetComponents<AudioController>() == null)
			return;

		GameObject.DontDestroyOnLoad(instance);

		var name = Path.GetFileName(path);
		if (initial) {
			Options.Apply();
			
			// Every sound path depends on one AudioListener, kept on the persistent controller;
			// OnSceneLoaded removes the camera listeners.
			var go = AudioController.Instance.gameObject;
			var listener = go.GetComponent<AudioListener>() != null;
			if (!listener)
				go.AddComponent<AudioListener>();

			// Volumes come from PlayerPrefs and default to 1 (full) when nothing has been saved.
			Options.SetVolume(PlayerPrefs.GetFloat("GlobalSoundVolume", 1f), false);
			Options.SetVolume(PlayerPrefs.GetFloat("GlobalBgmVolume", 1f), true);
		} else {
			// Dictionary.Add throws if a controller with this file name is already registered.
			additionalControllers.Add(name, instance);
		}

		// Clears the pending marker so the same controller can be requested again after a Reset.
		loadings.Remove(path);
	}
	
	/// <summary>
	/// Runs after every scene load and destroys each camera's AudioListener, so only the
	/// controller's listener remains.
	/// </summary>
	static void OnSceneLoaded (UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) {
		int count = Camera.allCamerasCount;
		for (int i = 0; i < count; ++i) {
			var camera = Camera.allCameras[i];
			var listener = camera.GetComponent<AudioListener>();
			if (listener != null)
				GameObject.Destroy(listener);
		}
	}

	public static void Reset() {
		var instance = AudioController.DoesInstanceExist();
		var active = instance != null ? instance.gameObject : null;
		foreach (var controller in additionalControllers.Values) {
			// A tracked controller that has become the active instance is skipped, so the main
			// controller survives; it is still dropped from the map by Clear.
			if (active == controller)
				continue;
			GameObjectUtils.SafeDestroy(controller);
		}
		additionalControllers.Clear();
	}

	public static void Reset (string controllerName) {
		GameObject controller = null;
		if (additionalControllers.TryGetValue(controllerName, out controller)) {
			GameObjectUtils.SafeDestroy(controller);
			additionalControllers.Remove(controllerName);
		}
	}
	
	/// <summary>
	/// Only looping items are counted, so a one-shot item is played but never stopped by
	/// StopRollUp.
	/// </summary>
	public static void PlayRollUp(string name) {
		var audio = AudioController.GetAudioItem(name);
		if (audio == null) return;
		
		if (audio.Loop != AudioItem.LoopType.NoLoop) {
			int count = 0;
			LoopingSfxUsings.TryGetValue(name, out count);
			count++;
			LoopingSfxUsings[name] = count;
		}
		AudioController.Play(name);
	}
	
	/// <summary>
	/// Two PlayRollUp calls on a loop set its count to 2; the first StopRollUp leaves it at 1 and
	/// the sound keeps playing, and the second removes the entry and stops the sound. A name with
	/// no count is ignored.
	/// </summary>
	public static void StopRollUp(string name) {
		int count = 0;
		LoopingSfxUsings.TryGetValue(name, out count);
		if (count == 0) return;
		
		count--;
		if (count > 0) LoopingSfxUsings[name] = count;
		else {
			LoopingSfxUsings.Remove(name);
			AudioController.Stop(name);
		}
	}
	#endregion

	#region CameraFlash
	public static void OnCameraFlashSpawned() {
		AudioController.Play(CameraFlashName);
	}
	#endregion

	#region RoundStart
	public static void OnRoundStart() {}
	#endregion

	#region RoundEnd
	public static void OnRoundEnd() {
		if (Constants.available && !string.IsNullOrEmpty(Constants.instance._SoundRoundEnd))
			AudioController.Play(Constants.instance._SoundRoundEnd);
		StopLowHp();
	}
	#endregion

	#region GameEnd
	public static void OnGameEnd() {
		AudioController.StopAll();
	}
	#endregion

	#region PlayerRecoveryBegin
	public static void OnPlayerRecoveryBegin() {
		AudioController.Play(InGameRecovery);
	}
	#endregion

	#region PlayerRecoveryEnd
	public static void OnPlayerRecoveryEnd() {
		AudioController.Stop(InGameRecovery);
	}
	#endregion

	#region AttackBegin
	public static void OnAttackBegin(Character hitter) {
		if (hitter == null || hitter.curAttack == null || hitter.curAttack.type == AttackType.None) 
			return;
		
		AttackType attack = hitter.curAttack.type;
		// The step chance table is indexed by the attack type's value minus one, because
		// AttackType.None is rejected above.
		int i = (int)attack - 1;
		int chance = 0;
		var steps = Constants.instance._SoundStepChances;
		// A missing table or an index past its end leaves the chance at 0, so no step sound plays.
		if (steps != null && i < steps.Length)
			chance = steps[i];
		
		// The roll is an integer from 0 to 99, so a chance of 30 plays on 30 of 100 rolls; 0 never
		// plays and 100 always does.
		if (UnityEngine.Random.Range(0, 100) >= chance)
			return;
			
		// The sound name is "Step_" followed by the enum name of the attack type.
		string sfxName = string.Format("{0}_{1}", StepSfxName, attack);
		AudioController.Play(sfxName);
	}
	#endregion

	#region ProcDamage
	public static void OnProcDamage(Character boxer) {
		if (!GameManager.IsPlayer(boxer)) 
			return;
		
		CheckLowHp();
	}
	#endregion

	#region Down
	public static void OnDown(Character boxer) {
		StopLowHp();
	}
	#endregion

	#region RoundResume
	public static void OnRoundResume() {}
	#endregion

	#region Rounding
	public static void OnRounding() {
		CheckLowHp();
	}
	#endregion

	#region PlayerCommand
	public static void OnPlayerCommand() {
		CheckLowHp();
	}
	#endregion

	#region Evade
	public static void OnEvadeEnd() {
		CheckLowHp();
	}

	public static void OnEvade(Character boxer) {
		if (!GameManager.IsPlayer(boxer)) 
			return;
		
		StopLowHp();
	}
	#endregion

	#region MegaPunch
	public static void OnMegaPunch() {
		StopLowHp();
	}
	#endregion

	#region SuperArmorHit
	public static void OnSuperArmorHit() {
		if (!Constants.available) 
			return;

		var sfx = Constants.instance._SoundSuperArmorHit;
		if (string.IsNullOrEmpty(sfx))
			return;
		
		AudioController.Play(sfx);
	}
	#endregion

	#region GroggyStart
	public static void OnGroggyStart() {
		if (!Constants.available) 
			return;

		var sfx = Constants.instance._SoundGroggyName;
		if (string.IsNullOrEmpty(sfx))
			return;
		
		AudioController.Play(sfx);
		
		// The voice plays only when the groggy sound is configured, because the method returns
		// earlier otherwise.
		var voice = Constants.instance._SoundGroggyInName;
		if (string.IsNullOrEmpty(voice))
			return;
		
		AudioController.Play(voice);
	}
	#endregion

	#region GroggyEnd
	public static void OnGroggyEnd() {
		if (!Constants.available) 
			return;

		var sfx = Constants.instance._SoundGroggyName;
		if (string.IsNullOrEmpty(sfx))
			return;
		
		if (null != AudioController.Instance)
			AudioController.Stop(sfx);
	}
	#endregion

	#region GroggyOut
	public static void OnGroggyOut() {
		var sfx = Constants.instance._SoundGroggyOutName;
		if (string.IsNullOrEmpty(sfx))
			return;
		
		AudioController.Play(sfx);
	}
	#endregion
	
	#region Ready
	public static void OnReadyDone() {
		if (!Constants.available) 
			return;

		var sfx = Constants.instance._SoundStartGame;
		if (string.IsNullOrEmpty(sfx))
			return;
		
		AudioController.Play(sfx);
	}
	#endregion

	#region Low HP
	/// <summary>
	/// Picks the low-HP loop for the player's normalized HP and swaps it in only when that loop
	/// changes, so an unchanged level does not restart the sound.
	/// </summary>
	private static void CheckLowHp() {
		var p = GameManager.player;
		if (!Constants.available || p == null)
			return;

		var normalizeHp = p.normalizeDP;
		// Zero HP means the player is down, so the loop is stopped and no new loop is chosen.
		if (normalizeHp == 0f) {
			StopLowHp();
			return;
		}

		var lowHpSound = Constants.instance._SoundLowHp.GetSoundName(normalizeHp);
		if (AudioController.IsPlaying(lowHpSound))
			return;
		
		// The previous loop stops before the new one starts; an empty name for this HP level
		// leaves nothing playing.
		StopLowHp();
		if (!string.IsNullOrEmpty(lowHpSound)) {
			AudioController.Play(lowHpSound);
			curLowHpName = lowHpSound;
		}
	}

	private static void StopLowHp () {
		if (string.IsNullOrEmpty(curLowHpName))
			return;
		
		AudioController.Stop(curLowHpName);
		curLowHpName = string.Empty;
	}
	#endregion

	#region Ui
	public static void OnPopupOpen () {
		if (!initialized)
			return;

		var sfx = Constants.instance._SoundPopupOpen;
		if (string.IsNullOrEmpty(sfx))
			return;

		AudioController.Play(sfx);
	}
	#endregion

	#region BGM & Ambience BGM
	public static void OnSuperRichLoadingPanelExit() {
		AudioController.StopMusic();

		// The returned music object is kept across scene loads so the BGM keeps playing through
		// the transition.
		var name = GameManager.instance.sceneManager.GetBackgroundBGM();
		var sfx = AudioController.PlayMusic(name, 1f); //Keep Playing until loading panel is closed!
		if (sfx != null)
			GameObject.DontDestroyOnLoad(sfx);
	}
	#endregion

	#region Enter Loading
	public static void OnEnterLoading () {
		var name = Constants.instance._SoundEnterLoading;
		if (AudioController.IsPlaying(name))
			return;

		// Makes sure the main controller exists, since loading can start before any other sound
		// call.
		Init();
		var sfx = AudioController.PlayMusic(name, 1f);
		if (sfx != null)
			GameObject.DontDestroyOnLoad(sfx);
	}
	#endregion

	#region GameScene
	public static void OnSceneLeave(GameSceneData scene) {
		// Music and ambience are left running when the outgoing scene's BGM is still playing, so a
		// shared track is not cut off.
		if (AudioController.IsPlaying(scene.bgm))
			return;

		AudioController.StopMusic();
		AudioController.StopAmbienceSound();
	}

	public static void OnSceneEnter(GameSceneData scene) {
		// With BGM turned off in the options, ambience is skipped as well.
		if (!Options.bgm)
			return;
		
		var name = scene.bgm;
		// When this BGM is already playing, the method returns before the ambience step, so
		// ambience is not started again.
		if (AudioController.IsPlaying(name))
			return;
		
		if (!string.IsNullOrEmpty(name)) {
			var sfx = AudioController.PlayMusic(name, 1f);
			if (sfx != null)
				GameObject.DontDestroyOnLoad(sfx);
		}
		
		name = scene.ambienceSound;
		if (!string.IsNullOrEmpty(name)) {
			var sfx = AudioController.PlayAmbienceSound(name, 1f);
			if (sfx != null)
				GameObject.DontDestroyOnLoad(sfx);
		}
	}
	#endregion
}
