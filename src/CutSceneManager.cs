/*
 * Plays cut scenes chosen by an eCutSceneMode and remembers, per player, whether each one was
 * started and finished. Play looks up the configured CutSceneData and either calls the finish
 * callback right away (already finished, missing or empty data) or creates a scene object under
 * the UIRoot, scales it and sends its PlayMaker FSM a "play" event. Finish, called directly or
 * through Skip, destroys the current object and either builds the next one from curData or saves
 * the end flag, shows the panel again and runs the callback. The start and end flags live under
 * keys built by GetKey.
 */
using System;
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.Util;

public class CutSceneManager : MonoSingleton<CutSceneManager>
{
    [SerializeField]
    private CutSceneData[] _CutSceneDatas;

    private System.Action _OnFinishCallBack;

    private CutSceneData curData;
    private GameObject curCutScene;

    public eCutSceneMode curMode { get; private set; }
    public bool isPlaying { get; private set; }

    private bool _PanelActive;
    private GameObject _PanelRoot;

    private readonly string key_start = "CutSceneStart";
    private readonly string key_end   = "CutSceneEnd";

    /// <summary>
    /// True when the start flag is saved but the end flag is not, meaning a run began without
    /// reaching the final Finish.
    /// </summary>
    public bool isReplay(eCutSceneMode mode)
    {
        return GetData(mode, key_start) && GetData(mode, key_end) == false;
    }

    /// <summary>
    /// True only when both flags are saved; Play treats such a mode as done and only runs the
    /// callback.
    /// </summary>
    public bool isFinish(eCutSceneMode mode)
    {
        return GetData(mode, key_start) && GetData(mode, key_end) == true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnReset()
    {
    }

    public void Skip()
    {
        // CutScene 재생중이 아니면 진행되지 않아야한다.
        if (curCutScene == null)
            return;

        Finish();
    }

    /// <summary>
    /// While a run is active the call is ignored and its callback is never stored or invoked. The
    /// callback and mode are stored before the early exits so the skip paths can still call it, and
    /// curMode must be set before CutSceneCreate because CutScenePlay saves the start flag under
    /// it.
    /// </summary>
    public void Play(eCutSceneMode mode, System.Action onCallBack = null, bool panelActive = false)
    {
        if (isPlaying)
            return;

        _OnFinishCallBack = onCallBack;
        _PanelActive      = panelActive;
        curMode = mode;
        curData = GetCutSceneData(mode);
        if (isFinish(mode) || curData == null || curData.Empty)
        {
            CallBackFunction();
            return;
        }

        if (!CutSceneCreate())
        {
            CallBackFunction();
            return;
        }
    }

    private void CallBackFunction()
    {
        if (_OnFinishCallBack != null)
            _OnFinishCallBack();
    }

    private bool CutSceneCreate()
    {
        // 생성된 컷신 데이터.
        if (curData == null)
            return false;

        UIRoot root = GameObject.FindObjectOfType<UIRoot>();
        if (root == null)
            return false;

        // CutScene이 생성된다.
        curCutScene = GameObjectUtils.AttatchObject(root.transform, curData.Dequeue);
        if (curCutScene == null)
            return false;

        // Runs once for each created object, so a chained scene is scaled from its own prefab
        // scale and not from the previous scene's.
        ResetAspectRatio(curCutScene);

        // CutScene을 Play한다.
        CutScenePlay();
        return true;
    }

    /// <summary>
    /// Multiplies the local scale by the UI camera's orthographic size; a scale of (1,1,1) with
    /// size 1.5 becomes (1.5,1.5,1.5). With no UI camera the scale is left as is.
    /// </summary>
    protected void ResetAspectRatio(GameObject go)
    {
        Camera uiCamera = UICamera.mainCamera;
        if (uiCamera == null)
            return;

        float value = uiCamera.orthographicSize;
        Vector3 adjust = go.transform.localScale * value;
        go.transform.localScale = adjust;
    }

    private void CutScenePlay()
    {
        // PlayMaker FSM에 play메시지를 날린다.
        SendPlayMaker("play");

        // 패널 On/Off
        SetPanelActive(_PanelActive);

        SaveData(curMode, key_start);
        // Set only after the start flag is saved; on chained scenes the start flag is simply
        // written again.
        isPlaying = true;
    }

    public void Finish()
    {
        // PlayMaker FSM에 Stop메시지를 보낸다.
        SendPlayMaker("STOP");

        // 생성된 CutScene이 아직 있을 수 있으므로 삭제해준다.
        if (curCutScene != null)
        {
            GameObjectUtils.SafeDestroy(curCutScene);
            curCutScene = null;
        }

        // 남은 컷씬 리스트가 있다 -> 마저 재생해 준다.
        if (curData.Length > 0)
        {
            CutSceneCreate();
            return;
        }

        SaveData(curMode, key_end);

        SetPanelActive(true);
        // The callback runs before isPlaying is cleared, so a Play call made inside it still sees
        // a run in progress and returns.
        CallBackFunction();

        curMode = eCutSceneMode.Invalid;
        isPlaying = false;
    }

    public void SetPanelActive(bool active)
    {
        // The tagged object is cached after the first successful lookup; if none is found, the
        // search is repeated on the next call.
        if (_PanelRoot == null)
            _PanelRoot = GameObject.FindGameObjectWithTag("PanelRoot");

        if (_PanelRoot != null)
            _PanelRoot.SetActive(active);
    }

    /// <summary>
    /// Each flag is stored under its own key with its own name as the value, so a flag counts as
    /// set only when the stored string equals that name.
    /// </summary>
    private bool GetData(eCutSceneMode mode, string value)
    {
        string key = GetKey(mode, value);
        if (CommonUtil.HasKey(key))
        {
            string cutSceneData = CommonUtil.GetString(key, null);
            if (string.IsNullOrEmpty(cutSceneData))
                return false;

            if (cutSceneData == value)
                return true;
        }

        return false;
    }

    private void SaveData(eCutSceneMode mode, string value)
    {
        if ((mode == eCutSceneMode.Invalid) || string.IsNullOrEmpty(value))
            return;

        CommonUtil.SetString(GetKey(mode, value), value);
    }

    public void ResetData(eCutSceneMode mode)
    {
        if (mode == eCutSceneMode.Invalid)
            return;

        string key = GetKey(mode, key_end);
        if (CommonUtil.HasKey(key))
            CommonUtil.DeleteKey(key);

        key = GetKey(mode, key_start);
        if (CommonUtil.HasKey(key))
            CommonUtil.DeleteKey(key);
    }

    private string GetKey(eCutSceneMode mode, string value)
    {
        long member_idx = 0;
        if (MaldivesCore.Instance != null)
            member_idx = PCDataManager.instance.MEMBER_IDX;

        // With a member index of 42, the start flag for mode X is stored as "X/CutSceneStart/42".
        // The index stays 0 when MaldivesCore.Instance is null.
        return string.Format("{0}/{1}/{2}", mode.ToString(), value, member_idx);
    }

    private CutSceneData GetCutSceneData(eCutSceneMode mode)
    {
        // Takes the first entry whose ID matches and calls Init on it at every lookup, so each
        // Play starts from freshly initialised data.
        CutSceneData csData = Array.Find<CutSceneData>(_CutSceneDatas, o => o.ID == mode);
        if (csData != null)
            csData.Init();
        return csData;
    }

    /// <summary>
    /// The scene name must exactly match a defined eCutSceneMode name and an entry with that ID
    /// must be configured.
    /// </summary>
    public bool Contains(string sceneName)
    {
        eCutSceneMode mode = GetParseMode(sceneName);
        if (mode == eCutSceneMode.Invalid)
            return false;

        return Array.Exists<CutSceneData>(_CutSceneDatas, o => o.ID == mode);
    }

    public static eCutSceneMode GetParseMode(string sceneName)
    {
        eCutSceneMode parseID = eCutSceneMode.Invalid;
        if (EnumUtil<eCutSceneMode>.Instance.IsDefined(sceneName))
            parseID = EnumUtil<eCutSceneMode>.Instance.Parse(sceneName);
        return parseID;
    }

    private void SendPlayMaker(string eventName)
    {
        if (curCutScene == null)
            return;

        PlayMakerFSM playMaker = curCutScene.GetComponent<PlayMakerFSM>();
        if (playMaker != null)
        {
            playMaker.SendEvent(eventName);
        }
    }

    /// <summary>
    /// Plays a single object for the mode without checking or saving flags, without storing a
    /// callback and without setting isPlaying, and hides the panel.
    /// </summary>
    public void CheatPlay(eCutSceneMode mode)
    {
        UIRoot root = GameObject.FindObjectOfType<UIRoot>();
        if (root == null)
            return;

        curMode = mode;
        curData = GetCutSceneData(mode);
        if (curData == null)
            return;

        // CutScene이 생성된다.
        curCutScene = GameObjectUtils.AttatchObject(root.transform, curData.Dequeue);
        if (curCutScene == null)
            return;

        ResetAspectRatio(curCutScene);

        // PlayMaker FSM에 play메시지를 날린다.
        SendPlayMaker("play");

        SetPanelActive(false);
    }
}
