/*
 * Runs the title-screen startup. Start waits two fixed updates to initialise the popup manager and
 * core. It then requests game status, or resource info directly when the UDW setting is off. Next
 * it checks and downloads resources behind a size-confirmation popup, loads containers, shows
 * terms if they are not yet accepted, and logs in through a chain of fallbacks. Login and
 * container loading run side by side. OnLoginSuccess and OnContainerLoadDone each check the
 * other's completion, so whichever finishes last calls LoadGameScene. Login-panel visibility and
 * loading-panel state are shared switches toggled throughout, and failures end in error or retry
 * popups.
 */
using Champion.Util;
using NorveVan;
using NorveVan.Model;
using Marlboro;
using Marlboro.GameAuth;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Implements IBackable so Awake can register it with the UI manager's back handling, which Update
/// feeds on Escape and Back answers.
/// </summary>
public class Authenticate : MonoBehaviour, Champion.IResponse, Champion.IBackable
{
	//------------------------------------------------------------------------------
	[SerializeField]
	private Champion.UI.UILoginPanel _loginPanel;
	[SerializeField]
	private UILoadingPanel _loadingPanel;

	[SerializeField]
	private string bgmName;
	/// <summary>
	/// Only domestic builds read the stored AcceptTerms flag, where 0 means not accepted and any
	/// other value means accepted. Everywhere else terms count as accepted, so the terms screen is
	/// skipped. The setter always writes 1 or 0.
	/// </summary>
	private bool acceptTerms
	{
		get
		{
			if(MaldivesNative.IsDomestic())
			{
				int def = 0;
				return (PlayerPrefs.GetInt("AcceptTerms", def) != 0);
			}

			return true;
		}

		set
		{
			PlayerPrefs.SetInt("AcceptTerms", value ? 1 : 0);
		}
	}

	private void Start()
	{
		LogManager.instance.UserAction(LogBase.ActionName.SPLASH_PLAY);		
		StartCoroutine(StartAuthenticate());		
	}

	private IEnumerator StartAuthenticate()
	{
		// Each init runs after a fixed-update wait, so both happen after Start has returned rather
		// than inside it.
		yield return new WaitForFixedUpdate();

		MonoSingleton<UIPopupManager>.instance.Init();

		yield return new WaitForFixedUpdate();

		MaldivesCore.Instance.Init();

		CheckPelvedexGetStatus();
	}

	private void CheckPelvedexGetStatus()
	{
		// The login panel stays hidden while the status request is pending. It reappears only
		// through ShowLoginPanel or a failed manual login.
		showLoginPanel	= false;

		_loadingPanel.SetState(UILoadingPanel.State.Default);

		// With UDW on, status comes from the NorveVan client and CheckServiceState passes its
		// resource URL and key into OnCheckServiceState. Otherwise MaldivesResources supplies them
		// straight to that same handler.
		if (Settings<Configuration>.Instance.UDW) // UDW Log
		{
			MonoSingleton<NorveVanClient>.instance.RequestGameStatus(status => RequestGameStatusSuccess(status), error => OnRequestGameStatusFailed(error));
		}
		else
		{
			MaldivesResources.RequestResourcesInfo(OnCheckServiceState);
		}
	}

	private void RequestGameStatusSuccess(GetGameStatusResult result)
	{
		// Code "0" continues the flow and "1" shows a maintenance error. Code "2" shows a popup
		// whose OK opens result.Url. "-2" and any unrecognised code go to the network-error popup.
		switch(result.Code)
		{
			case "0":
				{
					LogManager.instance.UserAction(LogBase.ActionName.SERVER_CHECK);
					CheckServiceState(result);
				}
				break;             
			case "1":
				{
					UIPopupUtil.ShowSystemError(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("MAINTENANCE_TITLE"), result.GetMessage(), true);
				}
				break;
			case "2":
				{
					string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("MALDIVES_ACCOUNT_VERSION_CHECKER_NEED_PATCH_TITLE");
					string message = result.GetMessage();
					string url     = result.Url;

					// The OK action opens the URL returned with the status, and the startup flow
					// goes no further from this branch.
					ShowCommonPopup(title, message, () => Application.OpenURL(result.Url));						
				}
				break;
			case "-2":
			default:
				{
					OnRequestGameStatusFailed(result.GetMessage());
				}
				break;
		}
	}

	/// <summary>
	/// The message is picked by reachability. NotReachable gets the not-reachable text, and any
	/// other state gets the service-status retry text.
	/// </summary>
	private void OnRequestGameStatusFailed(string error)
	{
		string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NETWORK_ERROR_TITLE");
		string message = "";
		// 네트워크 상태가 좋지 않음
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NETWORK_ERROR_NOT_REACHABLE");
		}
		else 
		{
			message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_SERVICESTATUS_RETRY");
		}

		UIPopupUtil.ShowSystemError(title, message, true);
	}

	/// <summary>
	/// Called right after CheckResources has started its check, so the notice-URL request is issued
	/// alongside the resource work rather than after it finishes.
	/// </summary>
	private void CheckPelvedexGetNoticeUrl()
	{
		showLoginPanel = false;
		MonoSingleton<NorveVanClient>.instance.RequestNoticeUrl();
	}

	/// <summary>
	/// Builds an OK-only common popup through an Intent. The action runs when OK is pressed, and
	/// the button label comes from DIALOG_OK.
	/// </summary>
	private void ShowCommonPopup(string title, string message, UIPopupActivity.OnClickAction action)
	{
		Intent intent = new Intent();
		intent.AddIntentData<string>("TITLE", title);
		intent.AddIntentData<string>("CONTENTS", message);
		intent.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", action);
		intent.AddIntentData<string>("ON_OK_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("DIALOG_OK"));
		intent.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.OK);

		UIPopupUtil.ShowCommonPopup(intent, true);
	}

	/// <summary>
	/// Applies the status result before any resource work: it sets the server URL and
	/// GameVersionCode and parses the ext data. It then reuses the non-UDW handler with a newly
	/// created success result.
	/// </summary>
	private void CheckServiceState(GetGameStatusResult result)
	{
		showLoginPanel = false;

		Settings<Configuration>.Instance.SetServerUrl(result.Url);

		NorveVanHelper.GameVersionCode = result.VersionStatus;

		result.ParseExtData();

		OnCheckServiceState(MaldivesResult.CreateSuccess(), result.ResourcesUrl, result.ResourcesKey);
	}
	//------------------------------------------------------------------------------

	private void OnCheckServiceState(MaldivesResult result, string resourcesUrl, string resourcesKey)
	{
		// A failed resource-info request stops the flow with a maintenance-titled retry popup.
		if(result.isSuccess == false)
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("PELVEDEX_NOTICE_MAINTENANCE_TITLE");
			string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_SERVICESTATUS_RETRY");

			UIPopupUtil.ShowSystemError(title, message, true);
		}
		else
		{
			CheckResources(resourcesUrl, resourcesKey);

			CheckPelvedexGetNoticeUrl();
		}
	}

	/// <summary>
	/// A successful check has three outcomes. If an origin pack is needed, it downloads the pack,
	/// checks again, then downloads patches if still needed. Otherwise, if patches are needed, it
	/// downloads them. If neither is needed, it goes straight to OnDownloadResources. Any failed
	/// check shows the download-fail popup.
	/// </summary>
	private void CheckResources(string resourceUrl, string resourceKey)
	{
		MaldivesResources.Check(resourceUrl, resourceKey, (check_result, check_data) =>
		{
			if(check_result.isSuccess)
			{
				LogManager.instance.UserAction(LogBase.ActionName.RESOURCE_CHECK);
				MarketingToolManager.instance.UserAction(MarketingBase.ActionName.RESOURCE_CHECK);

				if(check_data.needOriginDownload)
				{
					downloadProcess(check_data, check_result, true, () =>
					{
						// 원본 리소스 다운로드 완료
						MaldivesResources.Check(resourceUrl, resourceKey, (_check_result, _check_data) =>
						{
							// The second check, after the origin pack, decides whether patch files
							// are still missing. Only one patch round follows, and it needs no
							// callback because DownloadResources reports to OnDownloadResources
							// itself.
							if (_check_result.isSuccess)
							{
								if (_check_data.needDownload)
								{
									// 패치 리소스 다운로드
									downloadProcess(_check_data, _check_result, false, null);
								}
								else
								{
									OnDownloadResources(_check_result, _check_data.resourcesData);
								}
							}
							else
							{
								string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_DOWNLOAD_TITLE");
								string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_DOWNLOAD_FAIL");

								UIPopupUtil.ShowSystemError(title, message, true);
							}
						});
					});
				}
				else if (check_data.needDownload)
				{
					downloadProcess(check_data, check_result, false, null);
				}
				else
				{
					OnDownloadResources(check_result, check_data.resourcesData);
				}
			}
			else
			{
				string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_DOWNLOAD_TITLE");
				string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_DOWNLOAD_FAIL");

				UIPopupUtil.ShowSystemError(title, message, true);
			}
		});
	}

	/// <summary>
	/// Stores the pending size in downloadTotalFileSize: the pack total when isPack is set,
	/// otherwise the diff total. It then asks for confirmation before syncing. The popup has only
	/// an OK button, which starts the download.
	/// </summary>
	private void downloadProcess(MaldivesResources.ResourcesCheckData check_data, MaldivesResult check_result, bool isPack, System.Action callback)
	{
		if (isPack)
		{
			downloadTotalFileSize = check_data.diffFileTotalPackSize;
		}
		else
		{
			downloadTotalFileSize = check_data.diffFileTotalSize;
		}

		// Converts bytes to megabytes with a 0.1 floor for display. For example, 52,428 bytes is
		// about 0.05 MB and shows as 0.1MB, while 3,670,016 bytes shows as 3.5MB.
		double dMB = (double)downloadTotalFileSize / (1024.0 * 1024.0);

		double showMB = dMB < 0.1 ? 0.1 : dMB;

		string fileSize = string.Format("{0:F1}MB", showMB);

		string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_DOWNLOAD_TITLE");
		string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("NEED_RESOURCES_DOWNLOAD_DESC", fileSize);

		ShowCommonPopup(title, message, () =>
		{
			if (isPack)
			{
				// After a pack sync succeeds, the caller's callback runs; in CheckResources that
				// is the second check. A null callback simply ends the chain.
				DownloadOriginResources(check_data, (result, data) =>
				{
					if (result.isSuccess)
					{
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_DOWNLOAD_TITLE");
						message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_DOWNLOAD_FAIL");

						UIPopupUtil.ShowSystemError(title, message, true);
					}
				});
			}
			else
			{
				// 리소스 다운로드 후 체크 (DOWNLOAD OK)
				DownloadResources(check_data);
			}
		});
	}

	/// <summary>
	/// Patch syncs report straight to OnDownloadResources, which either continues to login or shows
	/// the error.
	/// </summary>
	private void DownloadResources(MaldivesResources.ResourcesCheckData checkData)
	{
		_loadingPanel.OnResourceDownloading();
		MaldivesResources.Sync(checkData, OnDownloadResources);
	}

	/// <summary>
	/// Unlike DownloadResources, this sends the result to the given callback, so the caller decides
	/// what follows a pack sync.
	/// </summary>
	private void DownloadOriginResources(MaldivesResources.ResourcesCheckData checkData, MaldivesResources.OnSyncResult callback = null)
	{
		_loadingPanel.OnResourceDownloading();
		MaldivesResources.SyncOrigin(checkData, callback);
	}

	/// <summary>
	/// If terms are accepted, login and container loading start together, and the scene loads once
	/// both are done. If not, the wait overlay stays up while containers load, ShowTerms runs next,
	/// and Login follows the terms screen.
	/// </summary>
	private void OnDownloadResources(MaldivesResult result, MaldivesResources.ResourcesData resourceData)
	{
		if (result.isSuccess)
		{
			LogManager.instance.UserAction(LogBase.ActionName.RESOURCE_DOWNLOAD);
			MarketingToolManager.instance.UserAction(MarketingBase.ActionName.RESOURCE_DOWNLOAD);

			if (acceptTerms)
			{
				Login();

				StartCoroutine(DoContainerLoaderLoad(resourceData.resourceKey, OnContainerLoadDone));
			}
			else
			{
				SetWait(true);

				StartCoroutine(DoContainerLoaderLoad(resourceData.resourceKey, ShowTerms));
			}
		}
		else
		{
			string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_DOWNLOAD_TITLE");
			string message = null;

			// Maps the client error code to a specific message. Any other code falls back to the
			// generic download-fail text.
			switch((Consts.ClientErrorResultCode)result.errorCode)
			{
				case Consts.ClientErrorResultCode.MaldivesResourcesNetwork:
					message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_NETWORK_ERROR");
					break;
				case Consts.ClientErrorResultCode.MaldivesResourcesStorage:
					message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_STORAGE_ERROR");
					break;
				case Consts.ClientErrorResultCode.MaldivesResourcesServerError:
					message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("NEED_RESOURCES_SERVER_ERROR");
					break;
				default:
					message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_DOWNLOAD_FAIL");
					break;
			}

			UIPopupUtil.ShowSystemError(title, message, true);
		}
	}

	private void LoadGameScene()
	{
		_loadingPanel.SetState(UILoadingPanel.State.Default);
		StartCoroutine(LoadNextScene());
	}

	private IEnumerator LoadNextScene()
	{
		// With a divisor of 2, a Unity progress of 0.9 displays as 0.45. With a divisor of 1, it
		// displays as 0.9.
		int sceneCount = PCDataManager.instance.Created ? 1 : 2; // PC 데이터 생성 여부에 따라서 Scene이 하나 추가 될 수 있음.

		AsyncOperation loading = SceneManager.LoadSceneAsync("main");
		// The do-while draws the bar at least once before checking isDone and yields one frame
		// between updates.
		do
		{
			float progress = Mathf.Clamp01(loading.progress / sceneCount); // 전체 프로그레스바 증감량
			_loadingPanel.DisplayProgressBar(progress);

			yield return null;
		} while(!loading.isDone);
	}

	/// <summary>
	/// Returns false, declining the back press, when any popup is open or the exit popup is already
	/// showing. Otherwise it opens ExitPopup and reports the press as handled.
	/// </summary>
	public bool Back()
	{
		string popupName = "ExitPopup";

		if(MonoSingleton<UIPopupManager>.instance.Count > 0 || MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName))
		{
			return false;
		}

		UIPopupUtil.ShowPopup(popupName);
		return true;
	}

	/// <summary>
	/// Runs the container load as a nested coroutine. On an exception it shows a warning popup and
	/// rethrows from the handler. After loading it rebuilds the asset bundle table and
	/// reinitialises sound with AudioController_Main before calling back.
	/// </summary>
	private IEnumerator DoContainerLoaderLoad(string resourceKey, System.Action callback)
	{
		yield return this.StartCoroutine(MonoSingleton<ContainerLoader>.instance.Load(resourceKey, null), (exception) =>
		{
			if(exception != null)
			{
				string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("SYSTEM_POPUP_TITLE_WARNING");
				string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("TC_LOADING_CONTAINERLOADER_FAIL");

				UIPopupUtil.ShowSystemError(title, message, true);

				throw exception;
			}
		});

		ResourceManager.InitAssetBundleTable();

		SoundManager.Reset();
		SoundManager.Init("AudioController_Main");

		if(callback != null)
		{
			callback();
		}
	}

	//------------------------------------------------------------------------------
	#region LoginPanel
	protected long downloadTotalFileSize;
	/// <summary>
	/// Visibility is the panel GameObject's activeSelf. With no panel assigned, reads return false
	/// and writes do nothing.
	/// </summary>
	private bool showLoginPanel
	{
		get
		{
			return _loginPanel != null && _loginPanel.gameObject.activeSelf;
		}

		set
		{
			if(_loginPanel != null)
			{
				_loginPanel.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Subscribes to the login panel's click event and registers as a back handler. OnDestroy
	/// removes that registration only while UIManager.available is true.
	/// </summary>
	private void Awake()
	{
		Champion.UI.UIManager uiManager = Champion.UI.UIManager.instance;

		if(_loginPanel != null)
		{
			_loginPanel.clickLogin += OnClickLogin;
		}

		Champion.UI.UIManager.instance.Add((Champion.IBackable)this);
	}

	private void OnDestroy()
	{
		if(Champion.UI.UIManager.available)
		{
			Champion.UI.UIManager.instance.Remove(this);
		}
	}

	/// <summary>
	/// Escape is forwarded to the UI manager's back handling only when no InputManager singleton is
	/// available.
	/// </summary>
	private void Update()
	{
		if(MonoSingleton<InputManager>.available == false)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Champion.UI.UIManager.instance.Back();
			}
		}
	}


	/// <summary>
	/// One half of the meeting point with OnLoginSuccess. The scene loads here only if login has
	/// already finished; otherwise OnLoginSuccess loads it later.
	/// </summary>
	private void OnContainerLoadDone()
	{
		if(GameService.isLogin)
		{
			LoadGameScene();
		}
	}
	#region Terms
	/// <summary>
	/// Clears the wait overlay set in OnDownloadResources, hides the loading and login UI, then
	/// opens the terms screen.
	/// </summary>
	private void ShowTerms()
	{
		SetWait(false);

		_loadingPanel.SetState(UILoadingPanel.State.Hide);
		showLoginPanel = false;

		Champion.UI.UITerms.Show(OnAcceptTerms);
	}

	/// <summary>
	/// Login proceeds whether or not the terms were accepted. Only a success stores the flag, so on
	/// domestic builds a refusal shows the terms again next launch.
	/// </summary>
	private void OnAcceptTerms(bool success)
	{
		if(success)
		{
			acceptTerms = true;
		}

		_loadingPanel.SetState(UILoadingPanel.State.Default);
		Login();
	}
	#endregion

	#region Login
	/// <summary>
	/// Tries login sources in priority order: a saved game token, then the remembered platform,
	/// then auto sign-in with the default platform. If none applies, it shows the manual login
	/// panel.
	/// </summary>
	private void Login()
	{
		if(GameService.hasGameToken)
		{
			LoginGameToken();
		}
		else if(GameService.loginPlatform != PlatformType.None)
		{
			LoginPlatform();
		}
		else if(GameService.activeAutoSignIn)
		{
			LoginAutoSignIn();
		}
		else
		{
			ShowLoginPanel();
		}
	}

	private void LoginGameToken()
	{
		GameService.Login(OnLoginWithGameToken);
	}

	private void LoginPlatform()
	{
		GameService.Login(GameService.loginPlatform, OnLoginWithPlatform);
	}

	private void LoginAutoSignIn()
	{
		GameService.Login(Champion.CustomSocial.DefaultPlatform, OnLoginAutoSignIn);
	}

	private void LoginGuest()
	{
		GameService.Login(PlatformType.Guest, OnLoginManually);
	}

	/// <summary>
	/// An INVALID_TOKEN failure calls Login again, which moves to the next source only if
	/// hasGameToken now reads false.
	/// </summary>
	private void OnLoginWithGameToken(MaldivesResult result)
	{
		if(result.isSuccess)
		{
			OnLoginSuccess(result);
		}
		else if(result.Equals(Marlboro.ExceptionCode.ExceptionCodes.INVALID_TOKEN))
		{
			Login();
		}
		else
		{
			OnLoginError(result, true);
		}
	}

	private void OnLoginWithPlatform(MaldivesResult result)
	{
		if(result.isSuccess)
		{
			OnLoginSuccess(result);
		}
		else
		{
			OnLoginError(result, true);
		}
	}

	private void OnLoginAutoSignIn(MaldivesResult result)
	{
		if(result.isSuccess)
		{
			OnLoginSuccess(result);
		}
		else
		{
			// Falls back to guest login only when social auth failed and guest is available here.
			// Any other error takes the retrying error path.
			bool isLoginFail = result.Equals(Consts.ClientErrorResultCode.SocialPlatformAuthFail);
			bool isGuestSupported = Champion.CustomSocial.IsAvailable(PlatformType.Guest);

			if(isLoginFail && isGuestSupported)
			{
				LoginGuest();
			}
			else
			{
				OnLoginError(result, true);
			}
		}
	}

	/// <summary>
	/// Manual and guest logins do not retry. On failure the error is shown and the login panel is
	/// brought back.
	/// </summary>
	private void OnLoginManually(MaldivesResult result)
	{
		if(result.isSuccess)
		{
			OnLoginSuccess(result);
		}
		else
		{
			OnLoginError(result);

			showLoginPanel = true;
			_loadingPanel.SetState(UILoadingPanel.State.Hide);
		}
	}

	/// <summary>
	/// The other half of the meeting point. Without loaded containers it returns, and
	/// OnContainerLoadDone loads the scene once they are ready.
	/// </summary>
	private void OnLoginSuccess(MaldivesResult result)
	{
		if(MonoSingleton<ContainerLoader>.instance.isLoaded == false)
		{
			return;
		}

		LoadGameScene();
	}

	private void OnLoginError(MaldivesResult result, bool retry = false)
	{
		StartCoroutine(LoginErrorDelay(result, retry));
	}

	/// <summary>
	/// Calls must be paired: SetWait(true) adds this object as a waiting requester and
	/// SetWait(false) removes it. The wait raised in OnDownloadResources is cleared in ShowTerms.
	/// </summary>
	private void SetWait(bool wait)
	{
		if(wait)
		{
			Champion.UI.UIManager.instance.InitWaitResponse();
			UIWaitResponse.instance.Add(this, hideUI: false);
		}
		else
		{
			UIWaitResponse.instance.Remove(this);
		}
	}

	/// <summary>
	/// Defers error handling until containers have loaded, showing the wait overlay meanwhile.
	/// Withdrawn, blocked and hibernating accounts then get their own popups, and any other error
	/// gets the generic one.
	/// </summary>
	IEnumerator LoginErrorDelay(MaldivesResult result, bool retry = false)
	{
		if(MonoSingleton<ContainerLoader>.available)
		{
			if(!MonoSingleton<ContainerLoader>.instance.isLoaded)
			{
				SetWait(true);

				yield return new WaitUntil(() => MonoSingleton<ContainerLoader>.instance.isLoaded);

				SetWait(false);
			}
		}

		if(result.Equals(Marlboro.ExceptionCode.ExceptionCodes.USER_STATE_WIDTHDRAW))
		{
			OnLoginErrorWithdraw(result);
		}
		else if(result.Equals(Marlboro.ExceptionCode.ExceptionCodes.USER_STATE_BLOCK))
		{
			OnLoginErrorBlock(result);
		}
		else if(result.Equals(Marlboro.ExceptionCode.ExceptionCodes.USER_STATE_HIBERNATION))
		{
			OnLoginErrorHibernation();
		}
		else
		{
			ShowLoginErrorPopup(result, retry);
		}
		yield break;
	}

	private void ShowLoginErrorPopup(MaldivesResult result, bool retry)
	{
		// The key joins tag and code; for example, tag AUTH with code 12 gives AUTH_12. It is
		// recorded to Crashlytics before the popup is shown.
		string key = string.Format("{0}_{1}", result.errorTag, result.errorCode);
		Fabric.Crashlytics.Crashlytics.RecordCustomException("Login Error", key, result.detailMessage);

		// Closing the popup runs the login chain again when retry is set; otherwise it shows the
		// login panel.
		UIPopupShortcut.CreateServerRequestFailed(result, () =>
		{
			if(retry)
			{
				Login();
			}
			else
			{
				ShowLoginPanel();
			}
		});
	}

	/// <summary>
	/// EXCEPT_MSG holds a DateTime.ToBinary value, which is converted from UTC to local time for
	/// the message. Without the key, the current UTC time is used. An unparsable value leaves the
	/// binary value at 0.
	/// </summary>
	private void OnLoginErrorWithdraw(MaldivesResult result)
	{
		System.DateTime date = System.DateTime.UtcNow;

		JsonData expect = JsonMapper.ToObject(result.detailMessage);
		if((expect != null) && expect.ContainsKey("EXCEPT_MSG"))
		{
			long binary = 0L;
			long.TryParse(expect.GetValue<string>("EXCEPT_MSG"), out binary);

			System.DateTime utc = System.DateTime.FromBinary(binary);
			date = CommonUtil.GetLocalTimeFromUtc(utc);
		}

		string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_UnsubscribeGuide_Title");
		string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_UnsubscribeGuide_Desc", date);
		string okName  = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_UnsubscribeGuide_Button_Unsubscribe");

		// The OK_CANCEL popup receives OnClickCancelWithdraw and ResetLogin as its two actions,
		// with okName labelling the OK button.
		UIPopupUtil.ShowCommonPopup(title, message, CommonPopupType.OK_CANCEL, OnClickCancelWithdraw, ResetLogin, okName);
	}

	/// <summary>
	/// Looks up UserStateReason_&lt;EXCEPT_MSG&gt; in the string table; for example, an EXCEPT_MSG
	/// of 3 gives UserStateReason_3. A missing key or entry leaves the description empty. OK
	/// returns to the login panel.
	/// </summary>
	private void OnLoginErrorBlock(MaldivesResult result)
	{
		string title	   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LoginBlock_Title");
		string description = string.Empty;

		JsonData expect = JsonMapper.ToObject(result.detailMessage);
		if((expect != null) && expect.ContainsKey("EXCEPT_MSG"))
		{
			string category = expect.GetValue<string>("EXCEPT_MSG");
			string code		= string.Format("UserStateReason_{0}", category);

			if(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(code))
			{
				description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(code);
			}
		}

		string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LoginBlock_Desc", description);

		UIPopupUtil.ShowCommonPopup(title, message, CommonPopupType.OK, ShowLoginPanel);
	}

	private void OnLoginErrorHibernation()
	{
		string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LongtermUnconnect_Title");
		string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LongtermUnconnect_Desc");
		UIPopupUtil.ShowCommonPopup(title, message, CommonPopupType.OK, ResetLogin);
	}

	/// <summary>
	/// On success, a popup's OK runs the login chain again. On failure, the generic error popup
	/// leads back to the login panel.
	/// </summary>
	private void OnClickCancelWithdraw()
	{
		GameService.CancelWithdraw(result =>
		{
			if(result.isSuccess)
			{
				string title   = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AccountRestoredGuide_Title");
				string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AccountRestoredGuide_Desc");
				string okName  = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AccountRestoredGuide_Button_Restart");

				UIPopupUtil.ShowCommonPopup(title, message, CommonPopupType.OK, OnCancelWithdrawSuccess, null, okName);
			}
			else
			{
				ShowLoginErrorPopup(result, retry: false);
			}
		});
	}

	private void OnCancelWithdrawSuccess()
	{
		showLoginPanel = false;

		Login();
	}

	/// <summary>
	/// Logs out, then shows the panel so the player can pick a login method.
	/// </summary>
	private void ResetLogin()
	{
		GameService.Logout();
		ShowLoginPanel();
	}

	private void ShowLoginPanel()
	{
		_loadingPanel.SetState(UILoadingPanel.State.Hide);
		showLoginPanel = true;
	}

	/// <summary>
	/// Hides the panel and shows loading while the chosen platform logs in. OnLoginManually brings
	/// the panel back if that login fails.
	/// </summary>
	private void OnClickLogin(PlatformType platform)
	{
		GameService.Login(platform, OnLoginManually);

		showLoginPanel = false;
		_loadingPanel.SetState(UILoadingPanel.State.Default);
	}
	#endregion
	#endregion
}
