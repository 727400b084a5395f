/*
 * Keeps a case-insensitive registry of panel objects under a tagged root, loading panel prefabs by
 * name either synchronously or asynchronously, and switches a single current panel. Showing a
 * panel hides the current one, activates the new one, hands it the game context, calls OnEnter and
 * raises onEnter; hiding reverses this. Input blocking is reference counted over a tagged blocker
 * object. When memory is reclaimed, panels other than the current and preserved ones are
 * destroyed. It also spawns pooled effects, broadcasts messages into panels, routes back and
 * backup requests to the current panel, and offers static shortcuts to shop and profile screens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Champion.UI;

/// @brief All Panel Manager Script
public class UIPanelManager : MonoSingleton<UIPanelManager>, IMemoryHandler, Champion.UI.IPanelController, Champion.IBackable {
	public static string RoundPanelName = "RoundPanel";

	public event PanelEvent onEnter;
	public event PanelEvent onExit;


	public Transform PanelRoot {
		get { return this.root; }
	}
	public bool isActivityPanel {
		get {
			return current == null;
		}
	}

	/// <summary>
	/// Panels exempt from UnloadUnusedAssets; Remove still destroys them when they are inactive.
	/// </summary>
	HashSet<UIPanelActivity> preserves;		// preserve
	
	Transform root;

	GameObject blockInputObject;
	/// <summary>
	/// Nesting depth of BlockInput calls; the blocker object stays active while it is above zero.
	/// </summary>
	int blockInputCount = 0;
	public bool blockInputs {
		get {
			return blockInputObject != null && blockInputObject.activeSelf;
		}
		private set {
			if (blockInputObject != null) {
				blockInputObject.SetActive(value);
			}
		}
	}
	/// <summary>
	/// Pairs with UnblockInput: two blocks and one unblock leave the count at 1 and input still
	/// blocked, and extra unblocks stop at 0. With no tagged blocker object, only the count
	/// changes.
	/// </summary>
	public void BlockInput() {
		++blockInputCount;
		blockInputs = (blockInputCount != 0);
	}
	public void UnblockInput() {
		blockInputCount = Mathf.Max(0, blockInputCount-1);
		blockInputs = (blockInputCount != 0);
	}

	/// <summary>
	/// Keys ignore case, so "RoundPanel" and "roundpanel" name the same entry; Add throws on a
	/// repeated name.
	/// </summary>
	Dictionary<string, UIPanelActivity> panels = new Dictionary<string, UIPanelActivity>(StringComparer.OrdinalIgnoreCase);
	protected ReserveSystem reservePanels = new ReserveSystem();

	/// <summary>
	/// Names with an async load in flight, so PreloadAsync starts only one load per panel.
	/// </summary>
	HashSet<string> loadings = new HashSet<string>();

	public string nextPanelName {
		get;
		private set;
	}
	public bool isBringing {
		get {
			return false;
		}
	}

	public UIPanelActivity current {
		get;
		private set;
	}

	
	public override void Init() {
		base.Init();
		// InitPanels runs first so that, when the scene has panels, they become the preserved set;
		// otherwise an empty set is created.
		InitPanels();
		if (preserves == null)
			preserves = new HashSet<UIPanelActivity>();

		GameObject obj = GameObject.FindGameObjectWithTag("PanelRoot");
		if (obj != null)
			root = obj.transform;

		blockInputObject = GameObject.FindGameObjectWithTag("BlockInput");
		blockInputs = false;

		MemoryManager.Add(this);
	}

	public override void OnReset() {
	}

	/// <summary>
	/// Returns null for an unknown name; a null name makes TryGetValue throw.
	/// </summary>
	public UIPanelActivity FindPanel(string panelName) {
		UIPanelActivity panel = null;
		panels.TryGetValue(panelName, out panel);
		return panel;
	}

	public bool Exist(string panelName) {
		return FindPanel(panelName) != null;
	}

	public bool IsPanelActive(string panelName) {
		UIPanelActivity target = FindPanel(panelName);
		return target != null && target.gameObject.activeSelf;
	}

	//!@brief custom action by loaded
	public void OnCustomLoad(UIPanelActivity panel) {
		if (panel == null) {
			return;
		}

		string panelName = panel.panelName;
		// Uses Unity's object-to-bool conversion: an already registered, live panel keeps its slot
		// and the new copy is destroyed.
		if (FindPanel(panelName)) {
			GameObjectUtils.SafeDestroy(panel.gameObject);
			return;
		}

		// initialize
		panel.transform.parent = root.transform;
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
		// Registered inactive, so it first appears through Show, which runs OnEnter.
		panel.gameObject.SetActive(false);

		// add
		panels.Add(panelName, panel);
	}

	private UIPanelActivity LoadPanel(string panelName) {
		string pathName = GetPathName(panelName);
		GameObject loadObj = ResourceManager.LoadPrefab(pathName);
		return LoadPanel(panelName, loadObj);
	}

	private string GetPathName(string panelName) {
		return string.Format("prefabs/ui/panel/{0}", panelName);
	}

	private UIPanelActivity LoadPanel(string panelName, GameObject prefab) {
		if (prefab == null) {
			return null;
		}
			
		// An existing panel is returned and the prefab is not instantiated.
		if (Exist(panelName)) {
			UIPanelActivity exist = FindPanel(panelName);
			return exist;
		}

		GameObject loadObj = GameObjectUtils.AttatchObject(root.transform, prefab, Vector3.zero);
		if(loadObj == null) {
			return null;
		}

		loadObj.name = panelName;

		// Searches inactive children too. A prefab with only a UIPanel on its root gets a
		// UIPanelActivity added, and one with neither is destroyed and yields null.
		UIPanelActivity activity = loadObj.GetComponentInChildren<UIPanelActivity>(true);
		if (activity == null) {
			UIPanel defaultPanel = loadObj.GetComponent<UIPanel>();
			if (defaultPanel != null) {
				activity = loadObj.AddComponent<UIPanelActivity>();
			}
		}

		// can't find panel
		if (activity == null) {
			GameObjectUtils.SafeDestroy(loadObj);
		}
		else {
			// panel initialize
			activity.gameObject.SetActive(false);

			// Keyed by the requested name, while InitPanels and OnCustomLoad key panels by their
			// own panelName.
			panels.Add(panelName, activity);
		}

		//after
		loadings.Remove(panelName);

		return activity;
	}


	//!@brief BringInOut Panel Manager
	public void BringInPanel(string panelName, Action onBringInEnd = null, bool useFade = true) {
		BringInPanel(panelName, onBringInEnd, useFade, false);
	}

	/// <summary>
	/// The callback runs right after the switch, in the same call, even when no panel could be
	/// found or loaded.
	/// </summary>
	public void BringInPanel(string panelName, Action onBringInEnd, bool useFade, bool backup) {
		ChangePanel(panelName);
		if (onBringInEnd != null) {
			onBringInEnd();
		}
	}

	public void ChangePanel(string panelName) {
		Show(panelName);
	}
	
	//!@brief main application using
	public void PreloadAsync(string panelName, bool preserve) {
		if(Exist(panelName)) {
			return;
		}

		// Returns without loading if the panel exists or is already loading; in that case the
		// preserve flag is not applied.
		if (loadings.Contains(panelName)) {
			return;
		}

		loadings.Add(panelName);

		string pathName = GetPathName(panelName);
		ResourceManager.LoadAsync(pathName, delegate(string assetName, UnityEngine.Object asset) {
			GameObject prefab = asset as GameObject;

			UIPanelActivity newPanel = LoadPanel(panelName, prefab);
			// Cleared here as well because LoadPanel returns early without removing the name in
			// several cases, such as when the asset is not a GameObject.
			loadings.Remove(panelName);
			if (newPanel != null && preserve) {
				this.preserves.Add(newPanel);
			}
		});
	}
	public void Preload(string panelName) {
		if (string.IsNullOrEmpty(panelName)) {
			return;
		}

		if(Exist(panelName)) {
			return;
		}
		LoadPanel(panelName);
	}
	/// <summary>
	/// Returns null for a panel that already exists, so only a freshly loaded panel's object comes
	/// back.
	/// </summary>
	public GameObject GetPreload(string panelName) {
		if (Exist(panelName)) {
			return null;
		}

		UIPanelActivity loaded = LoadPanel(panelName);
		return loaded != null ? loaded.gameObject : null;
	}

	private void Show(string panelName) {
		UIPanelActivity panel = FindPanel(panelName);
		if (panel == null) {
			panel = LoadPanel(panelName);
			if (panel == null)
				return;
		}

		this.Show(panel);
	}
	public void Hide() {
		if (current == null)
			return;
		Hide(current);
	}

	/// <summary>
	/// Showing the current panel again only refreshes it, with no second OnEnter.
	/// </summary>
	private void Show(UIPanelActivity panel) {
		if (panel == current) {
			RefreshCurPanel();
			return;
		}

		if (current != null) {
			Hide(current);
		}

		// A panel that is already active becomes current without OnEnter or onEnter; an inactive
		// one is activated before it receives the context and OnEnter.
		if (!panel.gameObject.activeSelf) {
			panel.gameObject.SetActive(true);

			Intent context = MonoSingleton<GameManager>.instance.GetContext();
			if (context != null) {
				panel.HandleContext(context);
			}
			panel.OnEnter();
			// EVENTS
			if(onEnter != null) onEnter(panel);
		}
		current = panel;
	}

	/// <summary>
	/// Panels whose Show is false are skipped and current is kept. onExit fires before OnExit and
	/// deactivation, so listeners still see the panel active.
	/// </summary>
	private void Hide(UIPanelActivity panel) {
		if (panel == null || !panel.Show) {
			return;
		}
		// EVENTS
		if(onExit != null) onExit(panel);

		panel.OnExit();
		panel.gameObject.SetActive(false);
		
		current = null;
	}

	public void BroadcastToAll(string anounce) {
		if(PanelRoot == null) return;
		PanelRoot.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
	}

	public void BroadcastToCurPanel(string anounce) {
		if (current == null) return;
		current.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
	}
	
	public void BroadcastToCurPanel(string anounce, object parameter) {
		if (current == null) return;
		current.BroadcastMessage(anounce, parameter, SendMessageOptions.DontRequireReceiver);
	}
	
	public void BroadcastToPanel(string panelName, string anounce, object parameter = null) {
		UIPanelActivity activity = FindPanel(panelName);
		if(activity == null) return;

		// A null parameter picks the overload without an argument, so null is never sent as a
		// value.
		if (parameter == null) {
			activity.BroadcastMessage(anounce, SendMessageOptions.DontRequireReceiver);
		}
		else {
			activity.BroadcastMessage(anounce, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void RefreshCurPanel() {
		if (current != null)
			current.Refresh();
		BroadcastToCurPanel("RefreshText");
	}
	
	#region init
	//!@brief init all panel on root
	private void InitPanels() {
		// Only the first UIRoot found is scanned, including its inactive panels.
		UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();
		if (uiRoot == null) {
			return;
		}
		
		UIPanelActivity[] activityPanels = uiRoot.gameObject.GetComponentsInChildren<UIPanelActivity>(true);
		if (activityPanels == null) {
			return;
		}
		panels.Clear();
		foreach (var panel in activityPanels) {
			panels.Add(panel.panelName, panel);
			// The first active panel becomes current without OnEnter or the onEnter event.
			if (panel.gameObject.activeSelf) {
				if(current == null) {
					current = panel;
				}
				else {
					// 현재 1개만 활성화되어야 함.
					panel.gameObject.SetActive(false);
				}
			}
		}
		if (preserves == null)
			preserves = new HashSet<UIPanelActivity>(activityPanels);
	}
	#endregion

	#region Effect Pool

	/// <summary>
	/// HideEffect clears the pool with this name, while the ShowEffect overloads spawn into
	/// PoolExtension.PoolName.RoundEffect.
	/// </summary>
	protected static readonly string PoolName = "RoundEffect";
	protected static readonly string PrefabPath = "prefabs/ui/roundsystem";

	public GameObject ShowEffect(string prefabName) {
		if (ReplayManager.isCaptureMode) {
			return null;
		}

		// An empty panel name finds no panel, so the effect is parented under PanelRoot.
		return ShowEffect(prefabName, string.Empty);
	}

	public GameObject ShowEffect(string prefabName, string panelName) {
		if (ReplayManager.isCaptureMode) {
			return null;
		}

		return ShowEffect(prefabName, panelName, PoolExtension.PoolName.RoundEffect);
	}

	public GameObject ShowEffect(string prefabName, string panelName, string poolName) {
		if (ReplayManager.isCaptureMode) {
			return null;
		}

		Transform parent = PanelRoot;
		UIPanelActivity targetPanel = FindPanel(panelName);
		if (targetPanel != null) {
			parent = targetPanel.transform;
		}

		return _ShowEffect(poolName, prefabName, parent);
	}

	public GameObject ShowEffect(string prefabName, GameObject targetPanel) {

		if (ReplayManager.isCaptureMode) {
			return null;
		}

		Transform parent = PanelRoot;
		if(targetPanel != null) {
			parent = targetPanel.transform;
		}

		return _ShowEffect(PoolExtension.PoolName.RoundEffect, prefabName, parent);
	}
	/// <summary>
	/// Unlike the ShowEffect overloads, this does not check replay capture mode.
	/// </summary>
	public GameObject ShowRoundEffect(string prefabName, string panelName) {
		Transform parent = PanelRoot;
		UIPanelActivity targetPanel = FindPanel(panelName);
		if (targetPanel != null) {
			parent = targetPanel.transform;
		}

		return _ShowEffect(PoolExtension.PoolName.RoundEffect, prefabName, parent);
	}


	/// @return 스폰된 오브젝트
	protected GameObject _ShowEffect(string poolName, string prefabName, Transform parent) {
		if(string.IsNullOrEmpty(prefabName)) {
			return null;
		}

		/// 프리팹이 캐싱되어 있지 않다면 프리팹 로드
		if (!PoolExtension.IsSpawnPrefab(poolName, prefabName)) {
			// The load reads from PrefabPath; if it fails, nothing is spawned and null is
			// returned.
			if(PoolExtension.Load(poolName, prefabName, PrefabPath) == null) {
				return null;
			}
		}
		
		/// 이펙트 활성화
		GameObject obj = PoolExtension.Spawn(poolName, prefabName, parent);	
		
		return obj;
	}

	public void HideEffect() {
		PoolExtension.DespawnAll(PoolName);
	}
	#endregion	

	#region Unload
	//!@brief Panel Resource Unload
	public void Remove(string panelName) {
		UIPanelActivity panel = FindPanel(panelName);
		if (panel == null) {
			return;
		}

		// An active panel is never removed, so current is cleared only when it points at an
		// inactive panel.
		if (IsPanelActive(panelName)) {
			return;
		}

		if (current == panel) {
			current = null;
		}
		preserves.Remove(panel);
		panels.Remove(panelName);

		GameObjectUtils.SafeDestroy(panel.gameObject);
	}

	//!@brief Unload Unused ResourceItem from MemoryManager.UnloadUnusedResources
	public void UnloadUnusedAssets() {
		// Works on a copy of the keys so that panels can be removed inside the loop; the current
		// panel and every preserved panel are taken out of the copy by panelName.
		HashSet<string> panelNames = new HashSet<string>(panels.Keys);
		if (current != null)
			panelNames.Remove(current.panelName);
		if (preserves != null) {
			foreach (var panel in preserves) {
				panelNames.Remove(panel.panelName);
			}
		}
		
		int count = 0;
		foreach (var name in panelNames) {
			UIPanelActivity panel = FindPanel(name);
		    if (panel == null) continue;

			GameObjectUtils.SafeDestroy(panel.gameObject);
			panels.Remove(name);
			count++;
		}
	}

	public Champion.IBackup Backup() {
		if (current != null) {
			return current.Backup();
		}

		return null;
	}

	public void Restore(Champion.IBackup backup) {
		if (current != null) {
			current.Restore(backup);
		}
	}

	#endregion



	/// <summary>
	/// Returns false when no panel is current or the current one does not implement IBackable.
	/// </summary>
	public bool Back() {
		if(current == null) {
			return false;
		}
		Champion.IBackable backable = current as Champion.IBackable;
		if (backable != null) {
			return backable.Back();
		}
		return false;
	}

	/// <summary>
	/// Registers as a back handler with UIManager only when it is available; OnDestroy undoes this.
	/// </summary>
	void Awake() {
		if (Champion.UI.UIManager.available) {
			Champion.UI.UIManager.instance.Add((Champion.IBackable)this);
		}
	}

	void OnDestroy() {
		MemoryManager.Remove(this);

		if (Champion.UI.UIManager.available) {
			Champion.UI.UIManager.instance.Remove(this);
		}
	}


	public static void ShowInAppPurchase() {
		// During play the in-app panel is brought in; otherwise the game switches to the in-app
		// mode.
		if (GameManager.playing) {
			MonoSingleton<UIPanelManager>.instance.BringInPanel("InAppPanel", null, true, true);
		}
		else {
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.InAppMode);
		}
	}

	/// <summary>
	/// If the in-app screen is already up, the tab is sent as a "Select" message to the current
	/// panel instead of reopening it.
	/// </summary>
	public static void ShowInAppPurchase(int tab) {
		if (GameManager.playing) {
			if (MonoSingleton<UIPanelManager>.instance.IsPanelActive("InAppPanel")) {
				MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
			}
			else {
				MonoSingleton<UIPanelManager>.instance.BringInPanel("InAppPanel", null, true, true);
			}
		}
		else {
			if (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.InAppMode) {
				MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
			}
			else {
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.InAppMode);
			}
		}
	}

	/// <summary>
	/// Passes memberIdx to the new mode under "MEMBER_IDX"; the logged action records the viewer's
	/// own index and which kind of profile was opened.
	/// </summary>
	public static void ShowProfilePanel(long memberIdx) {
		Intent it = new Intent();
		it.AddIntentData<long>("MEMBER_IDX", memberIdx);
		bool isMyProfile = MonoSingleton<PCDataManager>.instance.IsMyself(memberIdx);
		var panelMode = isMyProfile ? GameType.PlayerProfileMode : GameType.OpponentProfileMode;
		LogManager.instance.UserAction(
			LogBase.ActionName.PROFILE_VIEW,
			new string[] {
				MonoSingleton<GameManager>.instance.curSceneName,
				MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
				isMyProfile? "player":"opponent"
			});
		MonoSingleton<GameManager>.instance.ChangeGameMode(panelMode, it);
	}

	public static void ShowMyProfilePanel() {
		ShowProfilePanel(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
	}

	public static void ShowGloveShopPanel(int tab) {
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

		if (MonoSingleton<UIPanelManager>.instance.IsPanelActive("GloveShopTabPanel")) {
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("Select", tab);
		}
		else {
			// The tab is kept in a static field before the mode change, since ChangeGameMode
			// receives no tab here.
			UIGloveShopTap.lastTab = tab;
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
		}
	}

	public static void ShowSkillShopPreset(int presetIdx) {
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

		SkillShopMode.presetIdx = presetIdx;
		MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillShopMode);
	}
}
