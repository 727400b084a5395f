using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace MaldivesUnity
{
	/// <summary>
	/// The platform core: after each successful server request (MaldivesUnityController) it calls the
	/// [MaldivesService(eMaldivesService.OnRefresh)] methods of every active, enabled component, so the
	/// views on screen show the player's changed data. Its Init, at the start, sets the player's language
	/// (the system strings and the tables' language).
	/// </summary>
	public class MaldivesCore : MaldivesBase<MaldivesCore>
	{
		/// <summary>
		/// Per component type, its methods marked for OnRefresh (found once).
		/// </summary>
		private Dictionary<Type, List<MethodInfo>> refreshMethods = new Dictionary<Type, List<MethodInfo>>();

		public void Init()
		{
			Champion.Util.Configuration.SetLanguage(MaldivesLocale.userLanguage);
			this.refreshMethods.Clear();
			this.isLoaded = true;
		}

		public void Reset()
		{
			this.refreshMethods.Clear();
			this.isLoaded = false;
			this.isBusy = false;
		}

		public void CallRefreshAttribute()
		{
			if (this.isBusy)
			{
				// A refresh method that sends a request doesn't start another round inside this one.
				return;
			}
			this.isBusy = true;
			try
			{
				foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
				{
					if (behaviour == null || !behaviour.isActiveAndEnabled)
					{
						continue;
					}
					foreach (MethodInfo method in this.GetRefreshMethods(behaviour.GetType()))
					{
						method.Invoke(behaviour, null);
					}
				}
			}
			finally
			{
				this.isBusy = false;
			}
		}

		private List<MethodInfo> GetRefreshMethods(Type type)
		{
			List<MethodInfo> methods;
			if (this.refreshMethods.TryGetValue(type, out methods))
			{
				return methods;
			}
			methods = new List<MethodInfo>();
			HashSet<string> seen = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.GetParameters().Length != 0 || !seen.Add(method.Name))
					{
						continue;
					}
					foreach (MaldivesServiceAttribute attribute in method.GetCustomAttributes(typeof(MaldivesServiceAttribute), true))
					{
						if (attribute.service == eMaldivesService.OnRefresh)
						{
							methods.Add(method);
							break;
						}
					}
				}
			}
			this.refreshMethods[type] = methods;
			return methods;
		}
	}
}
