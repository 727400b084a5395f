using System;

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

		public delegate void OnActionResult(MaldivesResult result);
	}
}
