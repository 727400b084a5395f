/*
 * Queues server requests and runs them strictly one at a time from Update. SendPacket may first
 * fetch an XIGNCODE cookie, then builds a MaldivesWWW, registers it with the wait UI and enqueues
 * it. Update starts, polls, disposes and dequeues only the head of the queue. On timeout, a failed
 * session refresh is checked for expiry and skipped, gameplay requests are retried silently, and
 * anything else gets a retry/restart popup; TaskTimeout holds the queue still in the meantime. A
 * repeating UpdateSession call keeps the session alive, and once failures outlast
 * SESSION_EXPIRE_TIME a fatal popup restarts the game.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Marlboro.Common;
using Marlboro.Xml;

using Champion;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;

using CustomSocial = Champion.CustomSocial;
using GameCustomTableBase = Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>;
using StringTableBase = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>;

public class MaldivesUnityController : MonoBehaviour
{
    public delegate void OnCheckSession(MaldivesResult result);
    public delegate void OnRequestTimeout();

    //--------------------------------------------------------------
    public MaldivesUnityController.OnRequestTimeout _onRequestTimeout;
    /// <summary>
    /// The head request that Update last started; comparing it with Peek() is how Update notices a
    /// new head and calls SyncRequest on it exactly once.
    /// </summary>
    private MaldivesWWW curRequest;
    /// <summary>
    /// Hashes of URLs whose requests need a cookie fetched first; built once in Awake.
    /// </summary>
    private HashSet<int> xigncodeActions;
    /// <summary>
    /// Set by Awake or by the Instance getter, which creates a new GameObject when none exists.
    /// </summary>
    private static MaldivesUnityController _instance;
    /// <summary>
    /// Cached hash of the session refresh URL so a timed-out refresh can be recognised by its
    /// RequestActionHash.
    /// </summary>
    private int? updateSessionHashCode;
    /// <summary>
    /// Both timings are read lazily from the custom data table; null means the table has not been
    /// read yet.
    /// </summary>
    private float? sessionExpireTime;
    private float? sessionUpdateTime;
    /// <summary>
    /// True once refresh failures have lasted past SessionExpireTime; it stops further expiry
    /// popups until the popup callback or Reset clears it.
    /// </summary>
    private bool sessionExpired;
    /// <summary>
    /// Static, so it outlives any one controller instance; holds the realtime of the last
    /// successful refresh or of StartUpdateSession, and failure time is measured from it.
    /// </summary>
    private static float? lastSessionUpdateTime;
    /// <summary>
    /// Requests run in FIFO order and only the head is ever active.
    /// </summary>
    private Queue<MaldivesWWW> requestQueue = new Queue<MaldivesWWW>();
    /// <summary>
    /// Hashes of URLs that never get a UIWaitResponse entry, so they run without blocking input.
    /// </summary>
    private HashSet<int> ignoreBlockInputSet = new HashSet<int>();
    /// <summary>
    /// Hashes of URLs whose UIWaitResponse entry is added in hidden mode, through the flag passed
    /// to Add.
    /// </summary>
    private HashSet<int> hideWaitResponseUISet = new HashSet<int>();
    //--------------------------------------------------------------
    public event System.Action OnSystemReset;
    //--------------------------------------------------------------
    public static MaldivesUnityController Instance
    {
        get
        {
            if (MaldivesUnityController._instance == null)
            {
                // AddComponent runs Awake at once, and Awake also assigns _instance to the same
                // object. The timeout handler is subscribed only on this path, not in Awake.
                MaldivesUnityController._instance = new GameObject().AddComponent(typeof(MaldivesUnityController)) as MaldivesUnityController;
                MaldivesUnityController._instance.gameObject.name = "MaldivesUnityController";
                MaldivesUnityController._instance._onRequestTimeout += MaldivesUnityController._instance.OnTimeOut;
                MaldivesUnityController._instance.CurSequence = 0L;
            }

            return MaldivesUnityController._instance;
        }
    }
    //--------------------------------------------------------------
    public int TaskCount
    {
        get
        {
            return this.requestQueue.Count;
        }
    }
    //--------------------------------------------------------------
    public Queue<MaldivesWWW> TaskQueue
    {
        get
        {
            // Returns the live queue, not a copy.
            return this.requestQueue;
        }
    }
    //--------------------------------------------------------------
    public long CurSequence { get; set; }
    //--------------------------------------------------------------
    public bool TaskTimeout { get; private set; }
    //--------------------------------------------------------------
    private int UpdateSessionHashCode
    {
        get
        {
            if (!this.updateSessionHashCode.HasValue)
            {
                this.updateSessionHashCode = "GameAuth/UpdateSession".GetHashCode();
            }

            return this.updateSessionHashCode.Value;
        }
    }
    //--------------------------------------------------------------
    private bool ignoreUpdateSessionError
    {
        get
        {
            // Read on every access, not cached, so table changes apply at once.
            Marlboro.GameCustomData.GameCustomTable tbl = GameCustomTableBase.Instance;
            return tbl.IsIgnoringIngameError();
        }
    }
    //--------------------------------------------------------------
    private float SessionExpireTime
    {
        get
        {
            if (!this.sessionExpireTime.HasValue)
            {
                // SessionExpireTime
                Marlboro.GameCustomData.GameCustomTable table = GameCustomTableBase.Instance;

                Marlboro.GameCustomData.GameCustomData data = table.FindOne("SESSION_EXPIRE_TIME");
                if (data != null)
                {
                    this.sessionExpireTime = data.GetFloat();
                }
                else
                {
                    // With no SESSION_EXPIRE_TIME entry, expiry never triggers, because no elapsed
                    // time exceeds float.MaxValue.
                    this.sessionExpireTime = float.MaxValue;
                }
            }

            return this.sessionExpireTime.Value;
        }
    }
    //--------------------------------------------------------------
    private float SessionUpdateTime
    {
        get
        {
            if (!this.sessionUpdateTime.HasValue)
            {
                // SessionUpdateTime
                Marlboro.GameCustomData.GameCustomTable table = GameCustomTableBase.Instance;

                Marlboro.GameCustomData.GameCustomData data = table.FindOne("SESSION_UPDATE_TIME");
                if (data != null)
                {
                    this.sessionUpdateTime = data.GetFloat();
                }
                else
                {
                    // Refresh period defaults to 60 seconds when the table has no
                    // SESSION_UPDATE_TIME.
                    this.sessionUpdateTime = 60f;
                }
            }

            return this.sessionUpdateTime.Value;
        }
    }
    //--------------------------------------------------------------
    private bool IsUpdateSessionRequest(MaldivesWWW request) {
        // Checks for null because OnTimeOut passes curRequest directly.
        return request != null && request.RequestActionHash == this.UpdateSessionHashCode;
    }
    //--------------------------------------------------------------
    private void Awake() {
        // Assigned here too, so a controller placed in a scene becomes the singleton;
        // DontDestroyOnLoad keeps the queue alive across scene loads.
        MaldivesUnityController._instance = this;
        UnityEngine.Object.DontDestroyOnLoad (base.gameObject);
        // The certificate policy stays registered for the controller's lifetime and is
        // unregistered in OnDestroy.
        MaldivesCertificatePolicy.Register ();
        this.InitIgnoreBlockInputSet ();
        this.InitHideWaitResponseUISet ();
        this.InitXignCodeActions ();
    }
    //--------------------------------------------------------------
    private void OnDestroy() {
        MaldivesCertificatePolicy.Unregister ();
    }
    //--------------------------------------------------------------
    private void InitIgnoreBlockInputSet() {
        // Clearing first lets the set be rebuilt if Awake runs again.
        this.ignoreBlockInputSet.Clear ();

        // Const
        this.ignoreBlockInputSet.Add ("R3/CheckGameVersion".GetHashCode ());
        this.ignoreBlockInputSet.Add ("Character/RequestCreateCharacter".GetHashCode ());

        // Manager (코드생성 범위 초과)
        this.ignoreBlockInputSet.Add ("GameAuth/UpdateSession".GetHashCode ());
        this.ignoreBlockInputSet.Add ("Game/requestGameData".GetHashCode ());
        this.ignoreBlockInputSet.Add (TCServiceAddress.Auth.requestLogin.GetHashCode ());
        this.ignoreBlockInputSet.Add ("DivisionLeague/RequestPrevReward".GetHashCode ());
        this.ignoreBlockInputSet.Add ("Stamp/Event".GetHashCode ());
        this.ignoreBlockInputSet.Add ("UserData/DownloadUserData".GetHashCode ());
        this.ignoreBlockInputSet.Add ("Mail/DownloadMailList".GetHashCode ());
        this.ignoreBlockInputSet.Add ("Mail/GetUnreadMailCount".GetHashCode ());
        this.ignoreBlockInputSet.Add ("GameItem/DeleteExpiredGameitem".GetHashCode ());
        this.ignoreBlockInputSet.Add ("RevengeMatch/requestMatchLog".GetHashCode ());
        this.ignoreBlockInputSet.Add ("SystemMessage/RequestMessageList".GetHashCode ());
        this.ignoreBlockInputSet.Add ("CheatLog/WriteMemoryCheat".GetHashCode ());

        // 메시지, 풀림 공지 업데이트는 트랜잭션 팝업도 뜨지 않도록 세팅
        this.ignoreBlockInputSet.Add ("SystemMessage/RequestSystemMessageList".GetHashCode ());
        this.ignoreBlockInputSet.Add ("SystemMessage/RequestGameMessageList".GetHashCode ());
        this.ignoreBlockInputSet.Add (TCServiceAddress.Auth.requestXignCodeSeed.GetHashCode ());
    }
    //--------------------------------------------------------------
    private void InitHideWaitResponseUISet() {
        this.hideWaitResponseUISet.Clear ();

        // 클랜 채팅, 대전상대 찾기 UI 숨기기
        this.hideWaitResponseUISet.Add ("ChallengerMatch/requestMatchPlayer".GetHashCode ());
        this.hideWaitResponseUISet.Add ("Clan/RequestGetClanChatList".GetHashCode ());
    }
    //--------------------------------------------------------------
    private bool IsIgnoreBlockInput(string url) {
        // Lookup is by string hash, so the URL must match the registered text exactly, including
        // case.
        return this.ignoreBlockInputSet.Contains (url.GetHashCode ());
    }
    //--------------------------------------------------------------
    private bool IsHideWaitResponseUI(string url) {
        return this.hideWaitResponseUISet.Contains (url.GetHashCode ());
    }
    //--------------------------------------------------------------
    public void SendPacket(string url, JsonData packet, MaldivesWWW.ResultListener listener = null) {
        // Reading Instance creates the controller when it is missing.
        if (Instance == null) {
            return;
        }

        // For cookie-protected URLs the real request is queued only after the seed request
        // completes. If the cookie fetch fails, the listener gets the error with null req and ack,
        // and nothing is sent.
        if (this.IsXignCodeAction (url)) {
            // request cookie value
            this.RequestXignCodeCookie ((MaldivesResult result, string cookie) => {
                if (result.isSuccess) {
                    if (packet == null) {
                        packet = new JsonData ();
                    }
                    this.SetXignCodeCookie (packet, cookie);
                    this._SendPacket (url, packet, listener);
                } else if (listener != null) {
                    listener (result, null, null);
                }
            });
        } else {
            // default action
            this._SendPacket (url, packet, listener);
        }
    }
    //--------------------------------------------------------------
    private void _SendPacket(string url, JsonData packet, MaldivesWWW.ResultListener listener) {
        if (packet == null) {
            packet = new JsonData ();
        }

        // Every request carries the current session key and member index, overwriting any values
        // the caller put under those keys.
        packet ["SESSION_KEY"] = GameService.sessionKey;
        packet ["MEMBER_IDX"] = GameService.memberIdx;

        // Send Request
        MaldivesWWW request = new MaldivesWWW (this, url, (MaldivesResult result, JsonData req, JsonData ack) => {
            if (listener != null) {
                listener (result, req, ack);
            }

            if (result.isSuccess) {
                // The caller's listener always runs first; a successful refresh then triggers the
                // attribute refresh for every URL except the session refresh.
                if (url != "GameAuth/UpdateSession") {
                    // refresh attribute each success request
                    MaldivesBase<MaldivesCore>.Instance.CallRefreshAttribute ();
                }
            }
        }, packet);

        // Timeout shares the done handler, so the wait entry is removed either way; onRetry adds
        // it back.
        request.onDelayed += this.OnRequestDelayed;
        request.onDone += this.OnRequestDone;
        request.onTimeout += this.OnRequestDone;
        request.onRetry += this.OnRequestRetry;

        // UIWaitResponse must be available at enqueue time; a request sent before it exists never
        // gets a wait entry, even after a retry.
        if (this.IsIgnoreBlockInput (url) == false &&
            UIWaitResponse.available == true) {
            UIWaitResponse.instance.Add (request, this.IsHideWaitResponseUI (url));
        }

        // The request is only queued here; Update starts it on a later frame, once it reaches the
        // head.
        this.requestQueue.Enqueue (request);
    }
    //--------------------------------------------------------------
    // MonoBehaviour Event
    //--------------------------------------------------------------
    private void Update() {
        if (Instance == null) {
            return;
        }

        // no request
        if (this.requestQueue.Count <= 0) {
            return;
        }

        // update request
        if (this.requestQueue.Count > 0 &&
            this.curRequest != this.requestQueue.Peek ()) {
            this.curRequest = this.requestQueue.Peek ();

            if (this.curRequest != null) {
                this.curRequest.SyncRequest ();
                this.TaskTimeout = false;
            }
        }

        // A timed-out head freezes the whole queue until RetryRequest clears the flag, or until
        // the head is skipped and a new head is started.
        if (this.curRequest == null ||
            this.TaskTimeout == true) {
            // no rquest queue
            return;
        }

        if (this.curRequest.isDone == true) {
            // done
            this.curRequest.Dispose ();
            this.requestQueue.Dequeue ();
            this.curRequest = null;
        } else if (this.curRequest.isTimeout == true) {
            // timeout
            this.curRequest.OnTimeout ();

            // Change Process Check
            if (MaldivesBase<MaldivesPurchase>.Instance.isProcessing == true) {
                this.ShowIAPModeErrorPopup ();
            } else if (this._onRequestTimeout != null) {
                // The flag is set before the handler runs because OnTimeOut may call RetryRequest,
                // which clears it again straight away.
                this.TaskTimeout = true;
                this._onRequestTimeout ();
            }
        } else {
            // update
            this.curRequest.Update ();
        }
    }
    //--------------------------------------------------------------
    // Public
    //--------------------------------------------------------------
    public void RetryRequest() {
        // Only a head that has actually timed out is resent; clearing TaskTimeout lets Update poll
        // it again.
        if (this.curRequest != null &&
            this.curRequest.isTimeout == true) {
            this.curRequest.SyncRequest ();
            this.TaskTimeout = false;
        }
    }
    //--------------------------------------------------------------
    private void SkipRequest() {
        // Treats curRequest as the queue head, so Dequeue removes that request.
        if (this.curRequest == null) {
            return ;
        }

        this.curRequest.Dispose ();
        this.requestQueue.Dequeue ();
        this.curRequest = null;
    }
    //--------------------------------------------------------------
    public void Reset() {
        // Disposes every queued request, not just the active one.
        while (this.requestQueue.Count > 0) {
            this.requestQueue.Peek ().Dispose ();
            this.requestQueue.Dequeue ();
        }

        this.requestQueue.Clear ();
        this.curRequest = null;

        this.sessionExpired = false;

        // After the queue is emptied, the core service is reset, MessageManager coroutines stop,
        // and OnSystemReset listeners are told before the refresh timer stops.
        MaldivesBase<MaldivesCore>.Instance.Reset ();

        if (MonoSingleton<MessageManager>.available == true) {
            MonoSingleton<MessageManager>.instance.StopAllCoroutines ();
        }
        
        // system reset event
        if (this.OnSystemReset != null) {
            this.OnSystemReset ();
        }
        
        // Stop Command
        this.StopUpdateSession ();
    }
    //--------------------------------------------------------------
    // Session Key가 만료되지 않도록 주기적으로 갱신한다.
    //--------------------------------------------------------------
    public void StartUpdateSession() {
        // Starting the clock here means failures right after login count from this moment.
        // CancelInvoke prevents a second repeating timer when this is called twice, and the first
        // refresh fires at once.
        MaldivesUnityController.lastSessionUpdateTime = Time.realtimeSinceStartup;
        this.CancelInvoke ("UpdateSession");
        this.InvokeRepeating ("UpdateSession", 0f, this.SessionUpdateTime);
    }
    //--------------------------------------------------------------
    private void StopUpdateSession() {
        this.CancelInvoke ("UpdateSession");
    }
    //--------------------------------------------------------------
    protected void UpdateSession() {
        JsonData param = new JsonData ();

        // Goes through SendPacket, so each refresh first fetches a cookie and then waits behind
        // any pending requests.
        this.SendPacket("GameAuth/UpdateSession", param, (MaldivesResult result, JsonData req, JsonData ack) => {

            if (result.isSuccess) {
                // Only success moves the clock, so a run of failures keeps measuring from the last
                // success.
                MaldivesUnityController.lastSessionUpdateTime = Time.realtimeSinceStartup;
            }
            else
            {
                this.OnUpdateSessionError();
            }
        });
    }
    //--------------------------------------------------------------
    private void OnUpdateSessionError() {
        // pass 1
        if (this.sessionExpired)
        {
            return;
        }

        // pass 2
        if (GameManager.playing && this.ignoreUpdateSessionError )
        {
            return;
        }

        // Elapsed stays 0 when no refresh has ever started or succeeded, so expiry cannot trigger
        // then. Example: with a 300 s limit and the last success at 1000 s, a failure at 1250 s
        // gives 250 and is not expired; a failure at 1320 s gives 320 and is.
        float elapseTime = 0f;

        // 시간 체크
        if (MaldivesUnityController.lastSessionUpdateTime.HasValue)
        {
            // 요청시간부터 경과된 시간을 얻어온다
            elapseTime = Time.realtimeSinceStartup - MaldivesUnityController.lastSessionUpdateTime.Value;
        }

        // The comparison is strict: elapsed time exactly equal to the limit is not yet expired.
        this.sessionExpired = elapseTime > this.SessionExpireTime;

        if (!this.sessionExpired)
        {
            // pass 3
            return;
        }

        // Stops further refreshes while the popup is up; the popup callback clears the flag before
        // restarting.
        this.StopUpdateSession();

        MaldivesResult result = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.FATAL, MaldivesResult.ErrorTag.CLIENT, 10061, string.Empty);
        UIPopupShortcut.CreateServerRequestFailed(result, delegate ()
        {
            this.sessionExpired = false;
            this.Restart();
            return;
        });
    }
    //--------------------------------------------------------------
    private void OnApplicationPause(bool pause) {
        // On resume, a refresh is queued at once instead of waiting for the next timer tick.
        if (pause == false) {
            // resume
            this.UpdateSession ();
        }
    }
    //--------------------------------------------------------------
    private void OnTimeOut() {
        // A timed-out refresh is never retried and gets no timeout popup: it goes through the
        // expiry checks and is removed from the queue. The TaskTimeout flag set by Update is
        // cleared when the next head starts.
        if (this.IsUpdateSessionRequest (this.curRequest) == true) {
            this.OnUpdateSessionError ();
            this.SkipRequest ();
            return ;
        }

        // curRequest is non-null here because Update calls this only for a started head. Example:
        // with retryCount 3, a request with ConnectTryCount 2 retries silently, while one at 3
        // shows the popup.
        if (GameManager.playing == true &&
            this.curRequest.ConnectTryCount < Champion.Util.Settings<Champion.Util.Configuration>.Instance.retryCount) {
            this.RetryRequest ();
        } else {
            this.ShowTimeOutPopup ();
        }
    }
    //--------------------------------------------------------------
    private void ShowTimeOutPopup() {
        if (MonoSingleton<UIPopupManager>.available == false) {
            MonoSingleton<UIPopupManager>.instance.Init ();
        }

        Intent data = new Intent ();
        data.AddIntentData<string>("TITLE", StringTableBase.Instance.GetItem("Popup_NetworkOut_Title"));
        data.AddIntentData<string>("CONTENTS", StringTableBase.Instance.GetItem("Popup_NetworkOut_Desc"));
        data.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.YES_NO);
        // Yes resends the head; no restarts the game.
        data.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", new UIPopupActivity.OnClickAction(Instance.RetryRequest));
        data.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", new UIPopupActivity.OnClickAction(Instance.Restart));
        data.AddIntentData<string>("ON_YES_NAME", StringTableBase.Instance.GetItem("Popup_NetworkOut_Button_Retry"));
        data.AddIntentData<string>("ON_NO_NAME", StringTableBase.Instance.GetItem("Popup_NetworkOut_Button_Cancel"));
        data.AddIntentData<string>("YES_COLORID", "Common_Popup_Button_Yes_Color");
        data.AddIntentData<string>("NO_COLORID", "Common_Popup_Button_No_Color");
        UIPopupUtil.ShowCommonPopup(data, true);
    }
    //--------------------------------------------------------------
    public void Restart() {
        // Returns when GameManager.systemReset is already set, so repeated popup callbacks start
        // no second reset coroutine.
        if (GameManager.systemReset) {
            return ;
        }

        this.StartCoroutine (GameManager.SystemReset ());
    }
    //--------------------------------------------------------------
    private void ShowIAPModeErrorPopup() {
        var title = StringTableBase.Instance.GetItem("Popup_GoodsPurchaseGuide_Title");
        var desc = StringTableBase.Instance.GetItem("Popup_GoodsPurchaseGuide_PurchaseFailureDes_CommonClientError");

        // The only button restarts the game.
        UIPopupUtil.ShowCommonPopup(title, desc, true, new UIPopupActivity.OnClickAction(() => 
        {
            this.Restart();
        }));
    }
    //--------------------------------------------------------------
    private void OnRequestDelayed(IResponse request) {
    }
    //--------------------------------------------------------------
    private void OnRequestDone(IResponse reqeust) {
        if (UIWaitResponse.available == true) {
            UIWaitResponse.instance.Remove (reqeust);
        }
    }
    //--------------------------------------------------------------
    private void OnRequestRetry(IResponse request) {
        // Adds back the wait entry that the timeout removed, using the same URL rules as
        // _SendPacket.
        if ((request as MaldivesWWW) != null) {
            string url = (request as MaldivesWWW).RequestUrl;

            if (this.IsIgnoreBlockInput (url) == false && UIWaitResponse.available == true) {
                UIWaitResponse.instance.Add (request, this.IsHideWaitResponseUI (url));
            }
        }
    }
    //--------------------------------------------------------------
    private void OnApplicationFocus(bool focus) {
        CustomSocial.OnApplicationFocus (focus);
    }
    //--------------------------------------------------------------
    // Xigncode
    //--------------------------------------------------------------
    private void InitXignCodeActions() {
        // Built once; until Awake has run, IsXignCodeAction returns false for every URL.
        if (this.xigncodeActions == null) {
            this.xigncodeActions = new HashSet<int> ();

            // Login and session refresh are the only calls that carry a cookie.
            this.xigncodeActions.Add (TCServiceAddress.Auth.requestLogin.GetHashCode ());
            this.xigncodeActions.Add ("GameAuth/UpdateSession".GetHashCode ());
        }
    }
    //--------------------------------------------------------------
    private bool IsXignCodeAction(string url) {
        if (this.xigncodeActions == null) {
            return false;
        }

        int hash = url.GetHashCode ();
        return this.xigncodeActions.Contains (hash);
    }
    //--------------------------------------------------------------
    private void SetXignCodeCookie(JsonData packet, string cookie) {
        // Overwrites any cookie value already in the packet.
        packet ["XIGNCODE_COOKIE"] = cookie;
    }
    //--------------------------------------------------------------
    private void RequestXignCodeCookie(System.Action<MaldivesResult, string> callback) {
        // The seed URL is not in xigncodeActions, so this SendPacket goes straight to _SendPacket
        // without recursing, and the seed request queues like any other.
        this.SendPacket (TCServiceAddress.Auth.requestXignCodeSeed, null, (MaldivesResult result, JsonData req, JsonData ack) => {
            string cookie = null;

            // A successful reply without XIGNCODE_SEED passes success with a null cookie, so the
            // protected request is still sent.
            if (result.isSuccess && ack.ContainsKey ("XIGNCODE_SEED")) {
                // request cookie from native code
                string seed = ack.GetValue<string> ("XIGNCODE_SEED");
                if (string.IsNullOrEmpty (seed) == false) {
                    cookie = MaldivesNative.GetXignCodeCookie (seed);

                    // check cookie value is invalid
                    if (string.IsNullOrEmpty (cookie)) {
                        // In the editor an empty cookie is not treated as an error, so protected
                        // requests still go out. On devices the result becomes an error and a
                        // Crashlytics exception is recorded.
                        if (Application.isEditor == false) {
                            result = MaldivesResult.CreateError (Marlboro.ExceptionCode.ExceptionCodes.XIGNCODE_FAILED, "no cookie value");
                            Fabric.Crashlytics.Crashlytics.RecordCustomException ("XIGNCODE_INVALID_COOKIE", string.Empty, string.Empty);
                        }
                    }
                }
                else {
                    result = MaldivesResult.CreateError (Marlboro.ExceptionCode.ExceptionCodes.XIGNCODE_EMPTY_SEED, "no seed value");
                }
            }

            if (callback != null) {
                callback(result, cookie);
            }
        });
    }
}
