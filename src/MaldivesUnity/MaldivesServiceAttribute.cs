using System;

namespace MaldivesUnity
{
	/// <summary>
	/// Marks a parameterless method of a MonoBehaviour that MaldivesCore calls on that event, on each
	/// active component of the scene: [MaldivesService(eMaldivesService.OnRefresh)] public void OnRefresh().
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
	public class MaldivesServiceAttribute : Attribute
	{
		public MaldivesServiceAttribute(eMaldivesService service)
		{
			this.service = service;
		}

		public eMaldivesService service { get; private set; }
	}
}
