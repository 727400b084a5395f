namespace MaldivesUnity
{
	/// <summary>
	/// A popup shown in turn by SerialTaskManager: it opens the popup its PopupInfo names and is done
	/// when that popup has closed.
	/// </summary>
	public class PopupTask : SerialTask
	{
		private readonly PopupInfo info;

		private UIPopupActivity popup;

		public PopupTask(SerailTaskTrigger trigger, int priority, PopupInfo info) : base(trigger, priority)
		{
			this.info = info;
		}

		public PopupInfo popupInfo
		{
			get { return info; }
		}

		public override bool Run()
		{
			if (info == null || !info.CheckInfo())
			{
				return false;
			}
			UIPopupManager popups = MonoSingleton<UIPopupManager>.instance;
			popups.ShowPopup(info);
			popup = popups.GetPopupActivity(info.Name);
			return popup != null;
		}

		public override bool isDone
		{
			get
			{
				return popup == null || !MonoSingleton<UIPopupManager>.available
					|| MonoSingleton<UIPopupManager>.instance.GetPopupActivity(info.Name) != popup;
			}
		}
	}
}
