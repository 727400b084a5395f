using System;

using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	public abstract class MaldivesBase<T>
	{
		protected static T _instance;

		protected MaldivesBase()
		{
		}

		public static bool Available
		{
			get
			{
				return MaldivesBase<T>._instance != null;
			}
		}

		public static T Instance
		{
			get
			{
				if (MaldivesBase<T>._instance == null)
				{
					MaldivesBase<T>._instance = Activator.CreateInstance<T>();
				}
				return MaldivesBase<T>._instance;
			}
		}

		public virtual bool isLoaded { get; protected set; }

		public virtual bool isBusy { get; protected set; }

		public virtual void Init(Intent it)
		{
			this.isLoaded = true;
		}

		/// <summary>
		/// A value of the game data: the object its reader takes, typed already or mapped from the JSON
		/// the Intent holds; null where the data lacks the key.
		/// </summary>
		protected static V FromIntent<V>(Intent it, string key) where V : class
		{
			if (it == null || !it.Contains(key) || it[key] == null)
			{
				return null;
			}
			object value = it[key];
			if (value is V)
			{
				return (V)value;
			}
			JsonData json = value as JsonData;
			return (json != null) ? JsonMapper.ToObject<V>(json.ToJson()) : null;
		}

		public delegate void OnActionResult(MaldivesResult result);
	}
}
