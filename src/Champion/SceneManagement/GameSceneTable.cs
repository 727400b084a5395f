/*
 * Holds the scene, background and camera-mode definitions read from the GameSceneTable XML, and
 * indexes each list by name. Load builds the three dictionaries with LINQ's ToDictionary. If that
 * throws, for example on a duplicate or null name or a missing list, Load logs the exception and
 * rebuilds all three with BuildTable. The Get methods return null for a null, empty or unknown
 * name, and they rely on Load having built the dictionaries first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Champion.UI;

namespace Champion.SceneManagement
{
	public class BackgroundData
	{
		[XmlAttribute("Name")] public string name;
		
		/// <summary>
		/// This property is write-only for XML. Setting a value that XmlUtil.IsValidValue accepts
		/// splits it on commas into introList, and reading it throws, so callers use GetRandomIntro
		/// instead.
		/// </summary>
		[XmlAttribute("Intro")]
		public string intro {
			get {
				throw new System.AccessViolationException("Use GetRandomIntro");
			}
			set {
				if(XmlUtil.IsValidValue(value)) {
					introList = value.Split(Seperator);
				}
			}
		}
		
		private string[] introList;
		
		[XmlAttribute("BGM")] public string bgm;
		[XmlAttribute("BGM2")] public string ambienceSound;
		[XmlAttribute("Flash")] public bool useFlash;
		
		/// <summary>
		/// Returns null when no intro was set, and the only entry when there is one. Otherwise it
		/// picks an index uniformly: "a,b,c" calls Random.Range(0, 3), which gives 0, 1 or 2
		/// because the int overload excludes its upper bound.
		/// </summary>
		public string GetRandomIntro() {
			if(introList == null) {
				return null;
			}
			int seed = 0;
			if(introList.Length > 1) {
				seed = UnityEngine.Random.Range(0, introList.Length);
			}
			return introList[seed];
		}
		
		private static readonly char Seperator = ',';
	}
	
	public class GameSceneData
	{
		[XmlAttribute("Name")] public string name;
		[XmlAttribute("GameMode")] public string gameMode;
		[XmlAttribute("BackgroundName")] public string backgroundName;
		[XmlAttribute("BGM")] public string bgm;
		[XmlAttribute("AmbienceSound")] public string ambienceSound;
		[XmlAttribute("PanelName")] public string panelName;
		[XmlAttribute("TitleStringId")] public string titleStringId;
		[XmlAttribute("MenuStyle")] public string menuStyle;
		[XmlAttribute("CanBack")] public bool canBack;
		[XmlAttribute("ResetBackup")] public bool resetBackup;
		[XmlAttribute("Toast")] public bool showToast;
		[XmlAttribute("Notification")] public bool showNotification;
		[XmlAttribute("UseFade")] public bool useFade;
		[XmlAttribute("ChatButton")] public bool chatButton;
		[XmlAttribute("CameraMode")] public string cameraMode;
		
		/// <summary>
		/// Copies every attribute field from copy. A null copy throws.
		/// </summary>
		public void Set(GameSceneData copy) {
			
			name = copy.name;
			gameMode = copy.gameMode;
			backgroundName = copy.backgroundName;
			bgm = copy.bgm;
			ambienceSound = copy.ambienceSound;
			panelName = copy.panelName;
			titleStringId = copy.titleStringId;
			menuStyle = copy.menuStyle;
			canBack = copy.canBack;
			resetBackup = copy.resetBackup;
			showToast = copy.showToast;
			showNotification = copy.showNotification;
			useFade = copy.useFade;
			chatButton = copy.chatButton;
			cameraMode = copy.cameraMode;
		}
	}

	[XmlRoot("GameSceneTable")]
	public class GameSceneTable : XmlContainer<GameSceneTable>
	{
		[XmlIgnore] public static readonly string XmlFileName = "GameSceneTable";
		
		[XmlArray("GameScenes"), XmlArrayItem("Data", typeof(GameSceneData))]
		public List<GameSceneData> scenes;
		
		[XmlArray("Backgrounds"), XmlArrayItem("Data", typeof(BackgroundData))]
		public List<BackgroundData> backgrounds;
		
		[XmlArray("CameraModes"), XmlArrayItem("Data", typeof(CameraMode))]
		public List<CameraMode> cameraModes;
		
		private Dictionary<string, GameSceneData> sceneTable;
		private Dictionary<string, BackgroundData> backgroundTable;
		private Dictionary<string, CameraMode> cameraModeTable;

		public GameSceneTable()
		{
		}
		
		public static GameSceneTable Load()
		{
			// sync is true outside play mode, such as in the editor, or in a local build.
			bool sync = Application.isPlaying == false || ContainerLoader.isLocalBuild;
			
	        GameSceneTable table = Load(XmlFileName, sync);
	        
	        try
	        {		
		        // linq
		        table.sceneTable = table.scenes.ToDictionary(p => p.name, p => p);
				table.cameraModeTable = table.cameraModes.ToDictionary(p => p.name, p => p);
		        table.backgroundTable = table.backgrounds.ToDictionary(p => p.name, p => p);
	        }
	        catch(Exception ex)
	        {
		        Debug.LogException(ex);
		        // This fallback rebuilds all three maps, including any that were already built
		        // before the failure.
		        table.sceneTable = BuildTable(table.scenes, p => p.name);
		        table.cameraModeTable = BuildTable(table.cameraModes, p => p.name);
		        table.backgroundTable = BuildTable(table.backgrounds, p => p.name);
	        }
			
			return table;
		}
		
		/// <summary>
		/// A null-tolerant version of ToDictionary. A null list gives an empty map, and null items
		/// or null keys are skipped. A duplicate key keeps the last item: names A, B, A map A to
		/// the third item.
		/// </summary>
		private static Dictionary<string, T> BuildTable<T>(List<T> list, Func<T, string> key) where T : class
		{
			Dictionary<string, T> dict = new Dictionary<string, T>();
			if(list != null) {
				foreach(T item in list) {
					string k = item != null ? key(item) : null;
					if(k != null) {
						dict[k] = item;
					}
				}
			}
			return dict;
		}
		
		//------------------------------------------------------------------
		public GameSceneData GetScene(string sceneName) {
			GameSceneData data = null;
			
			// This check guards TryGetValue, which throws on a null key.
			if(string.IsNullOrEmpty(sceneName) == false) {
				sceneTable.TryGetValue(sceneName, out data);
			}
			
			return data;
		}
		
		public BackgroundData GetBackground(string name) {
			BackgroundData data = null;
			
			if(string.IsNullOrEmpty(name) == false) {
				backgroundTable.TryGetValue(name, out data);
			}
			
			return data;
		}
		
		public CameraMode GetCameraMode(string name) {
			CameraMode data = null;
			
			if(string.IsNullOrEmpty(name) == false) {
				cameraModeTable.TryGetValue(name, out data);
			}
			
			return data;
		}
	}
}
