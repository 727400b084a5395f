using System;

namespace Marlboro.Xml
{
	// What ContainerLoader knows of a table: its file name, its container type, and how to fill it from XML.
	public interface IXmlTable
	{
		string TableName { get; }

		Type ContainerType { get; }

		object Container { get; }

		bool IsLoaded { get; }

		// Reads the table's container from its XML text and fills the table's items.
		void Load(string xml);

		// Marks the table loaded with no rows (its file is missing from a local build).
		void LoadEmpty();
	}
}
