/*
 * Singleton lookup of resource strings, rebuilt on each Init from the ResourceItem list an Intent
 * carries under RESOURCE_LIST; earlier entries are cleared first.
 */
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.Resource;
public class CommonResource : MaldivesBase<CommonResource>
{
public Dictionary<string, string> Resources
	{
		get
		{
			return this._resources;
		}
	}

	public override void Init(Intent it)
	{
		base.Init(it);
		this.Resources.Clear();
		List<ResourceItem> list = it["RESOURCE_LIST"] as List<ResourceItem>;
		for (int i = 0; i < list.Count; i++)
		{
			// A repeated ItemKey makes Add throw.
			this._resources.Add(list[i].ItemKey, list[i].ItemValue);
		}
	}
private Dictionary<string, string> _resources = new Dictionary<string, string>();
}
