using System.Collections.Generic;

namespace Marlboro.GameItem
{
	// The body files of one body shape, by body type, and its matcap texture.
	public class PartsBodyTable
	{
		private readonly Dictionary<string, string> files = new Dictionary<string, string>();

		public string BodyShapeName { get; private set; }

		public string MatcapFileName { get; private set; }

		public PartsBodyTable(string bodyShapeName)
		{
			BodyShapeName = bodyShapeName;
		}

		public void Add(PartsBodyData data)
		{
			if (data != null && data.BodyType != null)
			{
				files[data.BodyType] = data.FileName;
			}
		}

		public void Set(PartsBodyMaterialData data)
		{
			if (data != null)
			{
				MatcapFileName = data.MatcapFileName;
			}
		}

		// The body file of a body type; null for a type the shape lacks.
		public string Get(string bodyType)
		{
			string file;
			return bodyType != null && files.TryGetValue(bodyType, out file) ? file : null;
		}
	}
}
