/*
 * The game's downloadable resources (tables, asset packs): where they are and whether the device must
 * fetch them before play.
 *   "Resources/RequestResourcesInfo" (no fields) -> RESOURCES_URL, RESOURCES_KEY: the resource server
 *   and the key (version) of the resources the game server wants.
 * This build carries its resources with it (src/Resources, read as a local build), so the resources of
 * any key are already on the device: Check reports nothing to download and Sync/SyncOrigin record the
 * key as installed. The pack format of a download is not known here and none is invented.
 */
using System;
using System.Collections;

using UnityEngine;

using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	public static class MaldivesResources
	{
		public delegate void OnResourcesInfo(MaldivesResult result, string resourcesUrl, string resourcesKey);
		public delegate void OnCheckResult(MaldivesResult result, ResourcesCheckData checkData);
		public delegate void OnSyncResult(MaldivesResult result, ResourcesData resourcesData);

		private const string InstalledKeyPref = "MaldivesResources/InstalledKey";

		public enum State
		{
			Standby,
			Download,
			Complete,
		}

		public class ResourcesData
		{
			public string resourceKey;
			public string resourceUrl;
		}

		public class ResourcesCheckData
		{
			/// <summary>
			/// The whole original pack must be fetched first (nothing of this key is installed).
			/// </summary>
			public bool needOriginDownload;
			/// <summary>
			/// Patch files must be fetched.
			/// </summary>
			public bool needDownload;
			public long diffFileTotalPackSize;
			public long diffFileTotalSize;
			public ResourcesData resourcesData;
		}

		public class ResourceDownloadProgress
		{
			public enum SubState
			{
				NetworkDownload,
				Decompress,
				SaveFile,
			}

			public State curState;
			public SubState substate;
			public double substateProgressValue;
			public double substateProgressMax = 1;
			public int stateProgressValue;
			public int stateProgressMax;
		}

		private static ResourceDownloadProgress downloadProgress = new ResourceDownloadProgress();

		public static ResourceDownloadProgress DownloadProgress
		{
			get { return MaldivesResources.downloadProgress; }
		}

		/// <summary>
		/// The folder of the device's platform inside a resources folder.
		/// </summary>
		public static string platformDirName
		{
			get
			{
				return (Application.platform == RuntimePlatform.IPhonePlayer) ? "iOS" : "Android";
			}
		}

		/// <summary>
		/// Where downloaded resources are unpacked.
		/// </summary>
		public static string decompressionDirPath
		{
			get { return System.IO.Path.Combine(Application.persistentDataPath, "Resources"); }
		}

		/// <summary>
		/// The picture a share to Facebook attaches (a screenshot saved by the game).
		/// </summary>
		public static string facebookImgPath
		{
			get { return System.IO.Path.Combine(Application.persistentDataPath, "facebook_share.png"); }
		}

		public static void RequestResourcesInfo(OnResourcesInfo callback)
		{
			MaldivesUnityController.Instance.SendPacket("Resources/RequestResourcesInfo", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				string url = null;
				string key = null;
				if (result.isSuccess)
				{
					url = ack.ContainsKey("RESOURCES_URL") ? (string)ack["RESOURCES_URL"] : string.Empty;
					key = ack.ContainsKey("RESOURCES_KEY") ? (string)ack["RESOURCES_KEY"] : string.Empty;
				}
				if (callback != null)
				{
					callback(result, url, key);
				}
			});
		}

		/// <summary>
		/// What the device must fetch for the resources of a key: nothing, as the build carries them. The
		/// answer comes on a later frame, as a check against the resource server does: the caller goes on
		/// first (Authenticate asks for the notices, which hides the sign-in panel, right after starting it).
		/// </summary>
		public static void Check(string resourcesUrl, string resourcesKey, OnCheckResult callback)
		{
			ResourcesCheckData checkData = new ResourcesCheckData();
			checkData.resourcesData = new ResourcesData { resourceKey = resourcesKey, resourceUrl = resourcesUrl };
			checkData.needOriginDownload = false;
			checkData.needDownload = false;
			MaldivesUnityController.Instance.StartCoroutine(MaldivesResources.AnswerCheck(checkData, callback));
		}

		private static IEnumerator AnswerCheck(ResourcesCheckData checkData, OnCheckResult callback)
		{
			yield return null;
			if (callback != null)
			{
				callback(MaldivesResult.CreateSuccess(), checkData);
			}
		}

		public static void Sync(ResourcesCheckData checkData, OnSyncResult callback)
		{
			MaldivesResources.Install(checkData, callback);
		}

		public static void SyncOrigin(ResourcesCheckData checkData, OnSyncResult callback)
		{
			MaldivesResources.Install(checkData, callback);
		}

		/// <summary>
		/// Fetches what the check found missing (nothing here) and records the key as installed.
		/// </summary>
		private static void Install(ResourcesCheckData checkData, OnSyncResult callback)
		{
			MaldivesResources.downloadProgress.curState = State.Download;
			MaldivesResources.downloadProgress.substate = ResourceDownloadProgress.SubState.SaveFile;
			MaldivesResources.downloadProgress.stateProgressMax = 0;
			MaldivesResources.downloadProgress.stateProgressValue = 0;
			PlayerPrefs.SetString(MaldivesResources.InstalledKeyPref, checkData.resourcesData.resourceKey ?? string.Empty);
			PlayerPrefs.Save();
			MaldivesResources.downloadProgress.substateProgressValue = MaldivesResources.downloadProgress.substateProgressMax;
			MaldivesResources.downloadProgress.curState = State.Complete;
			if (callback != null)
			{
				callback(MaldivesResult.CreateSuccess(), checkData.resourcesData);
			}
		}
	}
}
