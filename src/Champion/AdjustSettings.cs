/*
 * Provides read-only ad-tracking settings from a ScriptableObject asset named AdjustSettings under
 * a Resources folder, which is loaded once and cached on the first access of Instance.
 */
using UnityEngine;

namespace Champion
{
	public class AdjustSettings : ScriptableObject
	{
		const string ResourcesPath = @"Assets/Resources";
		const string ResourcesName = "AdjustSettings";
		
		static AdjustSettings _instance = null;
		public static AdjustSettings Instance
		{
			get
			{
				if (_instance == null)
                {
					_instance = GetOrCreateInstance();
				}
				
				return _instance;
			}
		}

        /// <summary>
        /// Values are set on the asset in the inspector; the class only exposes getters.
        /// </summary>
        [SerializeField]
        string _appToken;

        [SerializeField]
        bool _useAppSecret = false;

        [SerializeField]
        long _secretId = 0L;

        [SerializeField]
        long _info1 = 0L;

        [SerializeField]
        long _info2 = 0L;

        [SerializeField]
        long _info3 = 0L;

        [SerializeField]
        long _info4 = 0L;
                
        public string AppToken {
			get { return _appToken; }
		}

        public bool UseAppSecret {
			get { return _useAppSecret; }
		}

        public long SecretId {
			get { return _secretId; }
		}

        public long Info1 {
			get { return _info1; }
		}

        public long Info2 {
			get { return _info2; }
		}

        public long Info3 {
			get { return _info3; }
		}

        public long Info4 {
			get { return _info4; }
		}

        static AdjustSettings GetOrCreateInstance()
		{
			//스크립터블 오브젝트 가져오기
			AdjustSettings instance = Resources.Load<AdjustSettings>(ResourcesName);
			// When the asset is missing, an unsaved in-memory instance is returned, so every
			// property keeps its field default.
			if (instance == null)
            {
				instance = ScriptableObject.CreateInstance<AdjustSettings>();
			}
            
			return instance;
		}
	}
}
