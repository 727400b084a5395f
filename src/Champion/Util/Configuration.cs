/*
 * Project-wide settings asset built on a Settings base: it stores serialized service
 * configurations plus the game server host and port, and derives the server URL, timeout and retry
 * count from them. Some switches are fixed in code, not serialized: asset bundles off, async
 * loading on, and the market type. It also swaps the system string table when the language
 * changes, and a nested Editor class keeps editor login choices in PlayerPrefs.
 */
using UnityEngine;
using Marlboro.GameAuth;
using Marlboro.StringTable;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using static MaldivesUnity.Consts;
using Champion;
using Champion.Advertisement;

namespace Champion.Util
{
    public class Configuration : Settings<Configuration>
    {
        [SerializeField]
        [HideInInspector]
        public bool useUDW = false;

        public bool UDW { get { return useUDW; } }

        [SerializeField]
        [HideInInspector]
        private PelvedexEnvironment pelvedexEnvironment;

        public PelvedexEnvironment PelvedexEnvironment { get { return pelvedexEnvironment; } }

        [SerializeField]
        [Tooltip("433 연동에 필요한 설정")]
        [HideInInspector]
        private NorveVan.NorveVanConfig pelvedexConfig;

        [SerializeField]
        [Tooltip("AdMob")]
        [HideInInspector]
        private AdmobConfig adMob;
        public NorveVan.NorveVanConfig norveVanConfig { get { return pelvedexConfig; } }
        public AdmobConfig AdMob { get { return adMob; } }

        public static bool useAssetBundle { get { return false; } }

        public static bool useLoadAsync { get { return true; } }

        [SerializeField]
        [HideInInspector]
        public string serverHost = null;
        [SerializeField]
        [HideInInspector]
        public int serverPort = 0;

        private string gameServerUrl = null;
        /// <summary>
        /// Built lazily from host and port unless SetServerUrl stored an override; an empty
        /// override falls back to the host and port URL again.
        /// </summary>
        public string GameServerUrl
        {
            get
            {
                if (string.IsNullOrEmpty(gameServerUrl) == true)
                {
                    gameServerUrl = this.AlterServerUrl;
                }
                return gameServerUrl;
            }
            private set
            {
                gameServerUrl = value;
            }
        }
        public string AlterServerUrl
        {
            get
            {
                return string.Format("http://{0}:{1}", serverHost, serverPort);
            }
            private set { }
        }

		public static MarketType Market
		{
			get
			{
				return MarketType.ONE;
			}
		}

		public void SetServerUrl(string url)
		{
			GameServerUrl = url;
		}

		[SerializeField]
		[HideInInspector]
		private int _wwwTimeoutSeconds = 60;
		public int wwwTimeoutSeconds
		{
			get
			{
				return this._wwwTimeoutSeconds;
			}
		}

		/// <summary>
		/// Both this and retryCount return zero when no service config is assigned.
		/// </summary>
		public float timeoutSeconds
		{
			get
			{
				return (norveVanConfig != null) ? norveVanConfig.timeOutSecond : 0f;
			}
		}

		public int retryCount
		{
			get
			{
				return (norveVanConfig != null) ? norveVanConfig.retryCount : 0;
			}
		}

		/// <summary>
		/// Sets the language, then loads strings/&lt;lang&gt;.xml from Resources; if that fails it
		/// tries the locale's default language, then English. When all three fail the system
		/// strings stay as they were, though StringTable.Language has already changed. A fallback
		/// file is still tagged with the requested language.
		/// </summary>
		public static void SetLanguage(LangId lang)
		{
			StringTable.Language = lang;

			string resPath = string.Format("strings/{0}.xml", lang);
			SystemStringContainer container = XmlUtil.DeserializeFromResource<SystemStringContainer>(resPath);
			if (container == null)
			{
				LangId[] fallbacks = new LangId[] {MaldivesLocale.GetDefaultLanguage(), LangId.English};

				foreach (LangId fallback in fallbacks)
				{
					resPath = string.Format("strings/{0}.xml", fallback);
					container = XmlUtil.DeserializeFromResource<SystemStringContainer>(resPath);
					if (container != null) { break; }
				}

				if (container == null) { return; }
			}

			container.Set(lang);
			StringTable.SetSystemString(container);
		}

		/// <summary>
		/// JSON support is set up after the base initialization.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			JsonExtension.Initialize();
		}

		/// <summary>
		/// Editor login preferences kept in PlayerPrefs under Config/ keys.
		/// </summary>
		public static class Editor
		{
            public static EditorGlobalAuthSource LoginType
            {
                get { return (EditorGlobalAuthSource)PlayerPrefs.GetInt("Config/EditorGlobalAuthSource", 0); }
                set { PlayerPrefs.SetInt("Config/EditorGlobalAuthSource", (int)value); }
            }

            public static string GuestId
			{
				get { return PlayerPrefs.GetString("Config/EditorGlobalGuestId", string.Empty); }
				set { PlayerPrefs.SetString("Config/EditorGlobalGuestId", value); }
			}

			/// <summary>
			/// The machine name, the stored guest id, or an empty string for any other login type.
			/// </summary>
			public static string LoginId
			{
				get
				{
                    switch (LoginType)
                    {
                        case EditorGlobalAuthSource.GuestIdFromMachineName: return System.Environment.MachineName;
                        case EditorGlobalAuthSource.Guest: return GuestId;
                        default: return string.Empty;
                    }
				}
			}
		}
	}
}
