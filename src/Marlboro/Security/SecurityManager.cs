using System;
using System.Collections.Generic;

namespace Marlboro.Security
{
	// Watches the guarded values (ev_int, ev_float...): a value whose two hidden copies disagree was changed from
	// outside the game. Update reports what was found (NotifySecurityDelegate); UpdateDownloadGameData asks the
	// server for the true data (NotifyUpdateDownloadGameData) once a change was found.
	public class SecurityManager
	{
		private static SecurityManager instance;

		private readonly List<string> detected = new List<string>();
		private readonly List<string> pending = new List<string>();
		private bool isDetectMemoryCheat;

		public Action<List<string>> NotifySecurityDelegate;
		public Action NotifyUpdateDownloadGameData;

		public static SecurityManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SecurityManager();
				}
				return instance;
			}
		}

		public bool IsDetectMemoryCheat
		{
			get { return isDetectMemoryCheat; }
		}

		public List<string> Detected
		{
			get { return detected; }
		}

		// Called by a guarded value whose copies disagree.
		public void ReportTampered(string what)
		{
			isDetectMemoryCheat = true;
			detected.Add(what);
			pending.Add(what);
		}

		// Once a frame: what was found since the last call goes to NotifySecurityDelegate.
		public void Update()
		{
			if (pending.Count == 0 || NotifySecurityDelegate == null)
			{
				return;
			}
			List<string> list = new List<string>(pending);
			pending.Clear();
			NotifySecurityDelegate(list);
		}

		// Asks for the true game data once after a change was found.
		public void UpdateDownloadGameData()
		{
			if (!isDetectMemoryCheat)
			{
				return;
			}
			isDetectMemoryCheat = false;
			if (NotifyUpdateDownloadGameData != null)
			{
				NotifyUpdateDownloadGameData();
			}
		}
	}
}
