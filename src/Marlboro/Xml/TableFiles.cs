using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Marlboro.Xml
{
	// Where a table's XML is and how it is read. A local build ships every table as one plain XML file under
	// Resources/tables/<TableName>.xml (read through Resources); otherwise the tables come gzipped in the
	// downloaded resource pack (<persistentDataPath>/<resourceKey>/<TableName>.gz).
	public static class TableFiles
	{
		public const string LocalFolderName = "tables";

		private static string downloadFolder;

		// The folder of the local build's table files: Resources/tables of the program.
		public static string LocalFolder
		{
			get { return Path.Combine(Player.ResourcesPath, LocalFolderName); }
		}

		// A local build is one whose tables ship with it.
		public static bool IsLocalBuild
		{
			get { return Directory.Exists(LocalFolder); }
		}

		public static string DownloadFolder
		{
			get { return downloadFolder ?? Application.persistentDataPath; }
		}

		public static void SetResourceKey(string resourceKey)
		{
			downloadFolder = string.IsNullOrEmpty(resourceKey) ? null : Path.Combine(Application.persistentDataPath, resourceKey);
		}

		public static string GetPath(string tableName, bool localBuild)
		{
			if (localBuild)
			{
				return Path.Combine(LocalFolder, tableName + ".xml");
			}
			return Path.Combine(DownloadFolder, tableName + ".gz");
		}

		// The table's XML text; null when the build has no file for it.
		public static string ReadText(string tableName, bool localBuild)
		{
			if (localBuild)
			{
				TextAsset asset = Resources.Load<TextAsset>(LocalFolderName + "/" + tableName);
				return asset != null ? asset.text : null;
			}
			string path = GetPath(tableName, false);
			if (!File.Exists(path))
			{
				return null;
			}
			return Encoding.UTF8.GetString(XmlUtil.DecompressGZip(File.ReadAllBytes(path)));
		}

		// Loads the table from its file. A table the build has no file for loads with no rows and says so.
		public static void Load(IXmlTable table, bool localBuild)
		{
			string xml = ReadText(table.TableName, localBuild);
			if (xml == null)
			{
				Debug.LogWarning(string.Format("Table {0}: no file at {1}; it has no rows", table.TableName, GetPath(table.TableName, localBuild)));
				table.LoadEmpty();
				return;
			}
			table.Load(xml);
		}
	}
}
