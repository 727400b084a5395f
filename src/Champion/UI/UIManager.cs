/*
 * Coordinates the screen-wide UI from a single component on the NGUI root. It creates a container
 * of persistent UI under the UI camera holding the fade screen and toasts, and later adds the top
 * menu and notifications. It routes back presses, panel changes, fades and broadcast messages.
 * Each scene change sets which overlays may show, and LateUpdate drives notifications ahead of
 * toasts, dropping toasts while a notification plays. Font replacements switch per language
 * through static state shared by all instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Champion.Game;
using Marlboro.StringTable;
using Champion.SceneManagement;
using Marlboro.Reward;
using Marlboro;
using MaldivesUnity;

namespace Champion.UI
{
	using Marlboro.StringTable;

	public class UIManager : MonoBehaviour, IBackupable, IBackable, IGameSceneHandler
	{
		static UIManager _instance = null;
		/// <summary>
		/// Created lazily on first access in play mode by adding the component to the first NGUI
		/// root; outside play mode it returns null. OnDestroy clears it, so the next access builds
		/// a new one.
		/// </summary>
		public static UIManager		instance
		{
			get
			{
				if( _instance == null && Application.isPlaying )
					instance = CreateInstance();

				return _instance;
			}
			private set
			{
				_instance = value;
			}
		}

		/// <summary>
		/// Reads the field directly, so unlike instance it never creates one.
		/// </summary>
		public static bool	available
		{
			get { return _instance != null; }
		}

		static UIManager CreateInstance()
		{
			if( Application.isPlaying == false )
				return null;
			
			UIRoot root = null;
			if( UIRoot.list.Count == 0 )
				root = GameObject.FindObjectOfType<UIRoot>();
			else
				root = UIRoot.list[0];
			UIManager instance = root.gameObject.AddComponent<UIManager>();
			
			return instance;
		}

		// **********************************************
		//  이전에 사용된 LangId 값을 보관하는 공간입니다.
		// **********************************************
		static Nullable<LangId> fontLanguage = null;

		/// <summary>
		/// True while the fade screen object is active; LateUpdate pauses toasts and notifications
		/// for that time.
		/// </summary>
		public bool fading { get { return fadeScreen != null && fadeScreen.gameObject.activeSelf; } }

		public Transform	staticObjects		{ get; private set; }

		Camera				uiCamera;

		public	Transform	Root { get { return (uiCamera != null ? uiCamera.transform : this.transform); } }

		UITopMenu			topMenu;
		UIFadeScreen		fadeScreen		= null;
		ToastManager		toastManager	= null;
		ToastCommonRewardIconManager toastCRIManager	= null;
		/// <summary>
		/// Back handlers are tried in the order they were added; InitCommon adds the panel manager
		/// before the popup manager, so panels get the first chance.
		/// </summary>
		List<IBackable>		backables		= new List<IBackable>();
		
		UINotificationManager notificationManager = null;
		
		/// <summary>
		/// Set from each scene's data in Change; toasts show by default, and notifications show
		/// only once a scene enables them.
		/// </summary>
		private bool 		showToast = true;
		private bool 		showNotification = false;

		private bool updateToast
		{
			get { return showToast && toastManager != null; }
		}
		
		private bool updateCRIToast
		{
			get { return showToast && toastCRIManager != null; }
		}
		
		private bool updateNotification
		{
			get { return showNotification && notificationManager != null; }
		}
		
		// NGUI Root를 포함하고 있는 레이어를 이용해 NGUI Camera를 찾아낸다.
		void Awake()
		{
			// The camera must be found before InitCommon, which parents everything under it.
			uiCamera = NGUITools.FindCameraForLayer( gameObject.layer );

			InitCommon();
			SwitchFont(MaldivesLocale.userLanguage);
			
			// Publishes this object as a PlayMaker global so that state machines can reach it.
			PlayMakerUtils.SetGlobalVariable("uiManager", this.gameObject);
		}

		void InitCommon()
		{
			// Creates static object's parent
			staticObjects = uiCamera.transform.Find( "Static" );
			// When no container is found, a new one is made on the camera's layer so that the UI
			// camera renders its children.
			if( staticObjects == null )
			{
				GameObject obj = new GameObject( "Static" );
				obj.transform.SetParent( uiCamera.transform, false );
				staticObjects = obj.transform;
				obj.layer = uiCamera.gameObject.layer;
			}
			
			if( fadeScreen == null )
			{
				// A container found above keeps the fade screen an earlier manager made.
				fadeScreen = staticObjects.GetComponentInChildren<UIFadeScreen>( true );
				if( fadeScreen == null )
					fadeScreen = UIFadeScreen.Create( staticObjects, "prefabs/ui/common/fadescreen" );
			}
			
			if( toastManager == null )
			{
				toastManager = new ToastManager(uiCamera.transform);
			}
			
			// Only managers that already exist are registered for back handling; this call does
			// not create them.
			if( UIPanelManager .available )
			{
				Add( UIPanelManager.instance );
			}
			
			if( UIPopupManager.available )
			{
				Add( UIPopupManager.instance );
			}
		}

		/// <summary>
		/// Each part is created only if it is missing, so repeated calls keep the existing top menu
		/// and managers.
		/// </summary>
		public void InitForGame()
		{
			if( topMenu == null )
			{
				topMenu = UITopMenu.Create( staticObjects, "prefabs/ui/common/topmenu", UIPopupManager.instance );
				if( topMenu != null )
				{
					// The top menu starts hidden; Change passes it each scene's data.
					topMenu.Show(false);
				}
			}

            if (toastCRIManager == null)
			{
				toastCRIManager = new ToastCommonRewardIconManager(uiCamera.transform);
            }

			string notifyRootName = "Notification";
			Transform notifyRoot = uiCamera.transform.Find(notifyRootName);
			if(notifyRoot == null)
			{
				UIPanel _panel = NGUITools.AddChild< UIPanel >(uiCamera.gameObject, false);
				_panel.name = notifyRootName;
				// A high depth, so notifications draw over panels with lower depth.
				_panel.depth = 7000;
				notifyRoot = _panel.transform;
			}

			if (notificationManager == null)
			{
				notificationManager = new UINotificationManager(notifyRoot);
			}
		}
		
		public void InitWaitResponse()
		{
			// Creates the wait-response UI at most once, under the persistent container.
			if (UIWaitResponse.available == false)
			{
				string path = "prefabs/ui/system/waitresponseui";
				UIWaitResponse.Create( staticObjects, path );
			}
		}
		
		void Start()
		{
			// CreateInstance adds this component to the root's own object, so the root is found
			// here.
			UIRoot root = GetComponent<UIRoot>() as UIRoot;
			UIBlur.Init( root );
		}

		void OnDestroy()
		{
			instance = null;
		}

		public IBackup Backup()
		{
			return new BackupData() { panel = UIPanelManager.instance.Backup() };
		}

		public void Restore(IBackup backup)
		{
			BackupData bp = backup as BackupData;
			if( bp == null )
				return;

			UIPanelManager.instance.Restore( bp.panel );
		}

		// 현재 씬 전화시 필요한 정보를 등록합니다.
		public void Change(GameSceneData scene)
		{
			if (topMenu != null)
			{
				topMenu.Change(scene);
			}
			
			GameManager.instance.curSceneName = scene.name;
			
			// An empty panel name keeps the current panel; see ChangePanel.
			ChangePanel( scene.panelName );

			// These flags gate LateUpdate: with showToast false, neither toast manager is updated
			// or reset there.
			showToast = scene.showToast;
			
			showNotification = scene.showNotification;
		}

		public void ChangePanel( string panelName )
		{
			if( string.IsNullOrEmpty(panelName) )
				return;

			UIPanelManager.instance.ChangePanel( panelName );
		}

		public delegate void FadeEvent();
		/// <summary>
		/// A request made while a fade is playing is dropped together with its callback, so callers
		/// cannot rely on onFade running.
		/// </summary>
		public void Fade( bool fadeOut, FadeEvent onFade = null )
		{
			// UIFade.onFadedOut/onFadedIn 이들 중 하나가 실행되고 있는 중에 또 FadeOut, FadeIn 함수가 불려지면
			// 문제가 발생한다.
			// 물론 FadeOut, FadeIn 같은 내용을 동시에 나타내는 것은 문제가 있겠지만 첫번째 Fade 함수가
			// 동작하고 있는 중에 Fade를 취소하라는 함수가 호출되었을 때도 문제가 발생한다.
			// 이런 일은 빈번하게 발생하고 있기 때문에 체크를 하기로 함
			if( fadeScreen.isPlaying == true )
				return;

			if( fadeOut )
			{
				// Fading out also stops the current and pending toast and rewinds notifications,
				// so nothing carries over the transition.
				fadeScreen.onFadeOut = onFade;
				fadeScreen.FadeOut();

				if (toastManager != null)
				{
					toastManager.Reset();
				}
				
				if (notificationManager != null)
				{
					notificationManager.Rewind();
				}
			}
			else
			{
				fadeScreen.onFadeIn = onFade;
				fadeScreen.FadeIn();
			}
		}

		public void UpdateFade(Color c)
		{
			if( fadeScreen == null )
				return;

			fadeScreen.UpdateColor( c );
		}

		public void ResetFade()
		{
			if( fadeScreen == null )
				return;

			fadeScreen.ResetFade();
		}

		public bool Back()
		{
			// While the game waits for a server response, the press counts as handled and nothing
			// else reacts.
			if( UIWaitResponse.waiting )
				return true;
			
			// The first handler that returns true ends the search; false means that no UI handled
			// the press.
			foreach( var b in backables )
			{
				if( b.Back() )
					return true;
			}
			return false;
		}

		// ************************
		// Sets toast to toastline
		// ************************	
		public void Add( Toast toast )
		{
			if(toastManager != null)
			{
				toastManager.Add(toast);
			}
		}

		public void Add( Notification notification )
		{
			if(notificationManager != null)
			{
				notificationManager.Add(notification);
			}
		}

		public void Add( ToastCommonRewardIcon toast )
		{
			if(toastCRIManager != null)
			{
				toastCRIManager.Add(toast);
			}
		}
		
		public void Add( IBackable backable )
		{
			// Duplicates are ignored, so a handler is never asked twice per press.
			if( backables.Contains(backable) )
				return;
			backables.Add( backable );
		}
		public void Remove( IBackable backable )
		{
			backables.Remove( backable );
		}
		public void ShowToast(string stringId)
		{
			// stringId is a string-table key, and the text it looks up becomes the toast body.
			string str = Marlboro.StringTable.StringTable.Instance.GetItem(stringId);
			Toast data = Toast.Create(str);
			data.Show();
		}

		void LateUpdate()
		{
			if( fading == false )
			{
				bool notificationPlaying = false;
				
				// Toast만 있는 시절에는 Update쪽에 있어도 됐지만
				// Toast가 늘어나고 notification이 추가될 경우 각각에 대한 output이 있으므로
				// notification output을 우선시한다. (toast를 버리는 방식으로)
				
				if( updateNotification ) {
					notificationManager.Update();
					
					notificationPlaying = notificationManager.isPlaying;
				}
				
				if (updateToast)
				{
					// For ToastManager, Reset drops both the playing and the pending toast, so
					// toasts that arrive during a notification are lost rather than delayed.
					if (notificationPlaying) {
						toastManager.Reset();
					}
					else {
						toastManager.Update();
					}
				}
				
				if (updateCRIToast)
				{
					if (notificationPlaying) {
						toastCRIManager.Reset();
					}
					else {
						toastCRIManager.Update();
					}
				}
			}
		}
		
		void OnApplicationQuit()
		{
		}

		// *******************************************
		// Broadcast to all child
		// *******************************************
		public void Notify(string methodName)
		{
			// Sends to this object and every child; DontRequireReceiver keeps missing handlers
			// from raising errors.
			gameObject.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}

		// *******************************************
		// Broadcast to all child with one parameter.
		// *******************************************
		public void Notify(string methodName, object parameter)
		{
			gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// 언어에 따라 해당 Font로 교체합니다.
		/// </summary>
	

		public static void SwitchFont(LangId lang)
		{
			// The first call always proceeds, because the stored language starts as null.
			Nullable<LangId> preLang = fontLanguage;
			if (preLang == lang)
			{
				return;
			}		
			
			// UIFont들은 자동으로 참조를 걸지 않기 때문에 기존에 로딩해놓았던 폰트를 찾도록 한다.
			UIFont[] fonts = Resources.LoadAll<UIFont>("Font/Helvetica"); // Default Font.
			if (fonts != null)
			{				
				foreach (var font in fonts)
				{					
					// Only fonts that already point at a replacement are switched; the default
					// font acts as a reference whose target changes per language.
					bool canReplace = font.replacement != null;
					if (!canReplace)
					{
						continue;
					}

					// For lang ko_KR and a font named Body, the path is Font/ko_KR/Body, using the
					// enum name.
					string path = string.Format("Font/{0}/{1}", lang, font.name);
					UIFont replacement = Resources.Load<UIFont>(path);
					if( replacement != null )
						font.replacement = replacement;
				}
			}
			
			// Recorded even when nothing was replaced, so a repeat call for the same language does
			// nothing.
			fontLanguage = lang;
		}
		
		void RestoreFont()
		{
			if(fontLanguage != null)
				SwitchFont(Marlboro.StringTable.LangId.ko_KR); // Restore as default.
		}
		
		public void ShowEffect(string effectName)
		{
			// The effect is created under this object, and nothing plays when creation returns
			// null.
			EffectObject effObj = EffectObject.Create(this.gameObject, effectName);
			if(effObj != null)
			{
				effObj.Play();
			}
		}
		
		public void SetViewTopMenu(bool enable)
		{
			if (topMenu != null)
			{
				topMenu.gameObject.SetActive(enable);
			}
		}


		// Fade 용도로 비활성화 할 때마다 재 활성화 시켜도 상관없을 것 같다.
		// 계속 켜놓았을 경우 하이퍼링크가 포함된 텍스트 검색을 해야하는데, 여기에서 검색을 시도할 경우 Breakdown이 발생한다.
		public void Show()
		{
			if( UIPanelManager.available )
			{
				Transform root = UIPanelManager.instance.PanelRoot;
				if( root != null )
					root.gameObject.SetActive( true );
			}
			
			if( UIPopupManager.available )
			{
				Transform popupRoot = UIPopupManager.instance.Root;
				if( popupRoot != null )
					popupRoot.gameObject.SetActive( true );
			}
			
			if( staticObjects != null )
			{
				staticObjects.gameObject.SetActive( true );
			}
		}

		public void Hide()
		{
			if( UIPanelManager.available )
			{
				Transform pops = UIPanelManager.instance.PanelRoot;
				if( pops != null )
					pops.gameObject.SetActive( false );
			}

			if( UIPopupManager.available )
			{
				Transform popupRoot = UIPopupManager.instance.Root;
				if( popupRoot != null )
					popupRoot.gameObject.SetActive( false );
			}

			if( staticObjects != null )
			{
				staticObjects.gameObject.SetActive( false );
			}


			// Hiding also resets both toast managers; for ToastManager this drops the playing and
			// the pending toast, and Show does not bring them back.
			if( toastManager != null )
			{
				toastManager.Reset();
			}
			
			if( toastCRIManager != null )
			{
				toastCRIManager.Reset();
			}
		}


		/// <summary>
		/// Wraps the panel manager's backup so that Restore can check the type it gets back and
		/// ignore anything else.
		/// </summary>
		private class BackupData : IBackup
		{
			public IBackup panel;
		}
	}
}
