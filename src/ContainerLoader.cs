using System;
using System.Collections;
using Marlboro.Xml;

// Loads the XML tables: all of them once the resources are ready (Load(resourceKey)), or one table on first
// use (Load(table, callback)). The files: see Marlboro.Xml.TableFiles.
public class ContainerLoader : MonoSingleton<ContainerLoader>
{
	private bool loaded;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public static bool isLocalBuild
	{
		get { return TableFiles.IsLocalBuild; }
	}

	public bool isLoaded
	{
		get { return loaded; }
	}

	public static string GetTablePathName(string filenameWithoutPath, bool localBuild)
	{
		return TableFiles.GetPath(filenameWithoutPath, localBuild);
	}

	// Every table not loaded yet, one a frame; then isLoaded and the callback.
	public IEnumerator Load(string resourceKey, Action callback)
	{
		TableFiles.SetResourceKey(resourceKey);
		bool localBuild = isLocalBuild;

		foreach (IXmlTable table in TableRegistry.Tables)
		{
			if (table.IsLoaded)
			{
				continue;
			}
			TableFiles.Load(table, localBuild);
			yield return null;
		}

		// The gear options' effects bind to the options just loaded.
		GearOptionTable.Load();

		loaded = true;

		if (callback != null)
		{
			callback();
		}
	}

	// One table, loaded now unless it is already; then the callback.
	public void Load(IXmlTable table, Action callback)
	{
		if (!table.IsLoaded)
		{
			TableFiles.Load(table, isLocalBuild);
		}
		if (callback != null)
		{
			callback();
		}
	}

	public bool IsLoaded(IXmlTable table)
	{
		return table.IsLoaded;
	}

	// The tables are the build's data, the same for every game: a reset keeps them.
	public override void OnReset()
	{
	}
}
