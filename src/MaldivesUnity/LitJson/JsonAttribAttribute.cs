using System;

namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// Names the JSON key of a field or property for JsonMapper: [JsonAttrib(Name = "USER_DATA")].
	/// A member without it goes by its own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class JsonAttribAttribute : Attribute
	{
		public string Name { get; set; }

		public JsonAttribAttribute()
		{
		}

		public JsonAttribAttribute(string name)
		{
			this.Name = name;
		}
	}
}
