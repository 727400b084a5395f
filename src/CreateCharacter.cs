/*
 * Drives a character-creation screen. Awake waits for the game service login (or finds it already
 * done), then prepares the popup manager, default country, preview character and country callback,
 * and sends the state machine its "continue" event. It also asks the server for a suggested
 * nickname. Country, face and name choices go into the Selected* properties and
 * selectedFaceItemId. OnCharacterSubmit sends them to CharacterService, and
 * OnCreateCharacterResult either switches to the next tutorial object or shows an error popup.
 * LoadLevel then starts the async load of the "main" scene.
 */
using Marlboro;
using System.Collections;
using System.Collections.Generic;
using Marlboro.GameItem;
using UnityEngine;
using UnityEngine.SceneManagement;
using MaldivesUnity;
using Marlboro.Constants;
using Marlboro.StringTable;
using Marlboro.Xml;
using System;
using Marlboro.Country;

[System.Obsolete("#16993 제거 예정")]
public class CreateCharacter : MonoBehaviour
{
	[SerializeField]
	private string backgroundName;

	[SerializeField]
	private GameObject background;

	[SerializeField]
	private UICharacterCustomize _customizePanel;

	[SerializeField]
	private UICountrySelect _countryPanel;

	[SerializeField]
	private Character _character;

	[SerializeField]
	private PlayMakerFSM _fsm;

	[SerializeField]
	private UILoadingPanel loadingPanel;

	[SerializeField]
	private GameObject _tutorial2;

	[SerializeField]
	private GameObject _tutorial3;

	[SerializeField]
	private GameObject _tutorial4;

	protected AsyncOperation loadingScene;

	protected bool _cutSceneEnd;

	/// <summary>
	/// Stays null until OnSelectFace is called; OnCharacterSubmit then uses the table's default
	/// face costume instead.
	/// </summary>
	private int? selectedFaceItemId;

	private static CreateCharacter _instance;

	public static CreateCharacter instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// False before LoadLevel has run (loadingScene is null) and again once the async load reports
	/// done.
	/// </summary>
	protected bool isLoadingScene
	{
		get
		{
			return loadingScene != null && !loadingScene.isDone;
		}
	}

	public string SelectedName { get; set; }

	public string SelectedCountry { get; set; }

	public Character Character
	{
		get
		{
			return _character;
		}
	}

	private bool cameraResized;

	public bool isCreated { get; protected set; }

	private string _recommentNickname = string.Empty;

	public void OnGenerateNickname()
	{
		CharacterService.RequestRecommentNickname(OnRecommentNickname);
	}

	/// <summary>
	/// The result is not checked. Whatever nickname arrives is written to both the input field and
	/// SelectedName, so a later submit uses it unless the player edits the name.
	/// </summary>
	private void OnRecommentNickname(MaldivesResult result, string nickname)
	{
		_recommentNickname = nickname;
		_customizePanel.inputCharacterName.value = nickname;
		SelectedName = nickname;
	}

	/// <summary>
	/// The instance is published before the service callbacks run, so they can already reach it
	/// through CreateCharacter.instance. The component stays disabled until LoadLevel enables it.
	/// </summary>
	private void Awake()
	{
		_instance = this;

		var uiManager = Champion.UI.UIManager.instance;
		enabled = false;
		InitGameService();
		OnGenerateNickname();
	}

	/// <summary>
	/// When already logged in, the scene is set up at once. Otherwise the same setup runs later
	/// from the login batch callback.
	/// </summary>
	private void InitGameService()
	{
		if (GameService.isLogin)
		{
			OnGameServiceAvailable();
		}
		else
		{
			GameService.LoginBatchProcessor(delegate
			{
				OnGameServiceAvailable();
			});
		}
	}

	/// <summary>
	/// Scene setup must come before the "continue" event, so the state machine finds the character
	/// and country already prepared.
	/// </summary>
	private void OnGameServiceAvailable()
	{
		InitScene();
		OnLoadingComplete();
	}

	private IEnumerator WaitLoading()
	{
		AsyncOperation loading = SceneManager.LoadSceneAsync(backgroundName, LoadSceneMode.Additive);
		yield return new WaitUntil(() => loading.isDone);
		Scene background = SceneManager.GetSceneByName(backgroundName);
		SceneManager.SetActiveScene(background);
		InitScene();
		OnLoadingComplete();
	}

	private void Start()
	{
	}

	/// <summary>
	/// The popup manager is initialised first because later steps and the submit flow show popups.
	/// The country panel is optional; without it, country changes only arrive through other callers
	/// of OnSelectCountry.
	/// </summary>
	private void InitScene()
	{
		MonoSingleton<UIPopupManager>.instance.Init();
		SelectDefaultCountry();
		CharacterSetting();
		if (_countryPanel != null)
		{
			_countryPanel.SetSelectDelegate(OnSelectCountry);
		}
	}

	private void OnLoadingComplete()
	{
		SendFsmEvent("continue");
	}

	private static readonly string DefaultCountry = "XX";

	/// <summary>
	/// Uses the device's country code only if CountryTable knows it. Otherwise it falls back to the
	/// unknown-country code, so SelectedCountry is always set before any submit.
	/// </summary>
	private void SelectDefaultCountry()
	{
		string countryCode = MaldivesNative.GetCountryCode();
		if (CountryTable.Instance.Exists(countryCode))
		{
			SelectedCountry = countryCode;
		}
		else
		{
			SelectedCountry = MaldivesNative.UnknownCountryCode;
		}
		if (_countryPanel != null)
		{
			_countryPanel.SetCountry(SelectedCountry);
		}
	}

	public void OnFadeIn()
	{
		if (isCreated)
		{
		}
	}

	/// <summary>
	/// The object is activated before Init. Its own state machine is switched off so it only plays
	/// the idle animation in default costumes.
	/// </summary>
	private void CharacterSetting()
	{
		_character.gameObject.SetActive(true);
		_character.Init();
		_character.fsm.enabled = false;
		GameItemManager.ApplyDefaultCostumes(_character);
		_character.GetComponent<Animation>().Play("Idle");
	}

	/// <summary>
	/// Builds an inventory entry whose id is the integer stored in the constant table under the
	/// given key, with ItemValue 0.
	/// </summary>
	private InventoryItem GetDefaultItem(ConstantsType defaultType)
	{
		int value = (int)ConstantTable.Instance[defaultType];
		InventoryItem inventoryItem = new InventoryItem();
		inventoryItem.id = value;
		inventoryItem.ItemValue = 0;
		return inventoryItem;
	}

	/// <summary>
	/// Returns null when the default face costume has no face dependency entry.
	/// </summary>
	private string GetDefaultBodyShapeName()
	{
		int defaultCostumeID = GameItemManager.GetDefaultCostumeID(CostumeType.FaceTexture);
		FaceDependencyData faceDependencyInfo = CostumeItemTable.Instance.GetFaceDependencyInfo(defaultCostumeID);
		return (faceDependencyInfo != null) ? faceDependencyInfo.shapeAnimName : null;
	}

	private void OnShowCountryList()
	{
		ShowBoxer();
		_countryPanel.Show();
	}

	public void OnClickNameInput()
	{
		ShowBoxer();
	}

	private void OnShowCustomizePanel()
	{
		background.SetActive(true);
		_customizePanel.gameObject.SetActive(true);
		_countryPanel.Hide();
	}

	/// <summary>
	/// Stores the code first, then asks the customize panel to refresh its submit state through
	/// SendMessage.
	/// </summary>
	private void OnSelectCountry(string countryCode)
	{
		SelectedCountry = countryCode;
		if (_customizePanel != null)
		{
			_customizePanel.countryName = SelectedCountry;
		}
		_customizePanel.SendMessage("OnRefreshSumbit");
	}

	// 얼굴 아이템 선택
	public void OnSelectFace(int itemId)
	{
		selectedFaceItemId = itemId;
	}

	public void OnNameSubmit(string name)
	{
		SelectedName = name;		// 닉네임 저장
		_customizePanel.SendMessage("OnRefreshSumbit");
	}

	/// <summary>
	/// Shows a progress popup, which OnCreateCharacterResult closes, before sending the request.
	/// </summary>
	public void OnCharacterSubmit()
	{
		string title = StringTable.Instance.GetItem("Register_Processing_Title");
		string desc = StringTable.Instance.GetItem("Register_Processing_Desc");
		// One of these five greetings is picked at random as the new character's greeting text.
		// Random.Range with int bounds excludes the upper bound, giving indices 0 to 4.
		string[] array = new string[5]
		{
			StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_001"),
			StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_002"),
			StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_003"),
			StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_004"),
			StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_005")
		};
		UIPopupUtil.ShowProgressPopup(title, desc);
		// The default face costume is replaced only when the player picked a face.
		int defaultCostumeID = GameItemManager.GetDefaultCostumeID(CostumeType.FaceTexture);
		if (selectedFaceItemId.HasValue)
		{
			defaultCostumeID = selectedFaceItemId.Value;
		}
		CharacterService.RequestCreateCharacter(SelectedName, array[UnityEngine.Random.Range(0, array.Length)], SelectedCountry, defaultCostumeID, OnCreateCharacterResult);
	}

	public void OnSignal(int index)
	{
	}

	/// <summary>
	/// On success, tutorial step 4 replaces steps 2 and 3, the preview character and customize
	/// panel are hidden, and nickname and creation events are logged with the returned item id.
	/// </summary>
	private void OnCreateCharacterResult(MaldivesResult result, int itemID)
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();
		if (result.isSuccess)
		{
			isCreated = true;
			_tutorial2.SetActive(false);
			_tutorial3.SetActive(false);
			_tutorial4.SetActive(true);
			_character.gameObject.SetActive(false);
			_customizePanel.gameObject.SetActive(false);
			GameService.InvalidateLastLoginUserName();
			MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Nickname, SelectedName);
			LogManager.instance.UserAction(LogBase.ActionName.CHARACTER_CREATE, itemID.ToString());
			return;
		}
		isCreated = false;
		string title = StringTable.Instance.GetItem("Register_BadName_Title");
		string text = string.Empty;
		// Maps the server error to a message. 15002 and 15003 have their own texts, 6092 goes to
		// the network popup instead, and any other code is reported as an invalid name.
		switch (result.errorCode)
		{
		case 15002:
			text = StringTable.Instance.GetItem("Register_BadName_Spam");
			break;
		case 15003:
			text = StringTable.Instance.GetItem("Server_ErrorCode_15003");
			break;
		case 6092:
			onServerError();
			return;
		default:
			text = StringTable.Instance.GetItem("Register_BadName_Invalid");
			break;
		}
		UIPopupUtil.ShowCommonPopup(title, text);
	}

	private void OnCreatedOk()
	{
		SendFsmEvent("CHARACTER CREATED");
	}

	/// <summary>
	/// Shows a one-button popup whose OK action restarts the app through the controller.
	/// </summary>
	private void onServerError()
	{
		Intent intent = new Intent();
		intent.AddIntentData("TITLE", StringTable.Instance.GetItem("Popup_NetworkOut_Title"));
		intent.AddIntentData("CONTENTS", StringTable.Instance.GetItem("Popup_NetworkOut_Desc"));
		intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK);
		intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(MaldivesUnityController.Instance.Restart));
		intent.AddIntentData("ON_OK_NAME", StringTable.Instance.GetItem("Popup_NetworkOut_Button_Cancel"));
		intent.AddIntentData("OK_COLORID", "Common_Popup_Button_Yes_Color");
		UIPopupUtil.ShowCommonPopup(intent);
	}

	/// <summary>
	/// Enables the component and starts loading "main" as a single scene, which replaces the
	/// current scenes; isLoadingScene tracks this operation.
	/// </summary>
	public void LoadLevel()
	{
		enabled = true;
		loadingScene = SceneManager.LoadSceneAsync("main");
	}

	/// <summary>
	/// Reads false when there is no character, and ignores writes when there is none.
	/// </summary>
	private bool showBoxer
	{
		get
		{
			return (!(Character != null)) ? false : Character.gameObject.activeSelf;
		}
		set
		{
			if (Character != null)
			{
				Character.gameObject.SetActive(value);
			}
		}
	}

	public void ShowBoxer()
	{
		SendFsmEvent("showBoxer");
	}

	/// <summary>
	/// Does nothing when no state machine is assigned, so event calls are optional.
	/// </summary>
	private void SendFsmEvent(string eventName)
	{
		if (_fsm != null)
		{
			_fsm.SendEvent(eventName);
		}
	}
}
