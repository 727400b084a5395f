using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Marlboro.Xml;

// Helpers of the XML tables: reading a container from text or a resource, the gzip of downloaded tables,
// the value checks and splits the rows' setters use, and the rows/keys marked [XmlList]/[XmlKey].
public static class XmlUtil
{
	public static readonly char[] Separators = new char[] { ',' };

	private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

	private static XmlSerializer GetSerializer(Type type)
	{
		XmlSerializer serializer;
		if (!serializers.TryGetValue(type, out serializer))
		{
			serializer = new XmlSerializer(type);
			serializers[type] = serializer;
		}
		return serializer;
	}

	public static T Deserialize<T>(string xml) where T : class
	{
		if (string.IsNullOrEmpty(xml))
		{
			return null;
		}
		using (StringReader reader = new StringReader(xml))
		{
			return GetSerializer(typeof(T)).Deserialize(reader) as T;
		}
	}

	public static T Deserialize<T>(Stream stream) where T : class
	{
		return GetSerializer(typeof(T)).Deserialize(stream) as T;
	}

	// A text resource (path as under Resources, with or without ".xml") read as T; null when there is none.
	public static T DeserializeFromResource<T>(string resourcePath) where T : class
	{
		string path = resourcePath;
		if (path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
		{
			path = path.Substring(0, path.Length - 4);
		}
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			return null;
		}
		return Deserialize<T>(asset.text);
	}

	public static byte[] DecompressGZip(byte[] compressed)
	{
		using (MemoryStream input = new MemoryStream(compressed))
		using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
		using (MemoryStream output = new MemoryStream())
		{
			gzip.CopyTo(output);
			return output.ToArray();
		}
	}

	// A table cell holds a value unless it is empty or one of the blanks the tables write ("-", "0", "none", "null").
	public static bool IsValidValue(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		string trimmed = value.Trim();
		if (trimmed.Length == 0 || trimmed == "-" || trimmed == "0")
		{
			return false;
		}
		return !trimmed.Equals("none", StringComparison.OrdinalIgnoreCase) && !trimmed.Equals("null", StringComparison.OrdinalIgnoreCase);
	}

	// A text cell (a file name, a string id) holds text unless it is empty or a blank ("-", "none", "null").
	public static bool IsValidString(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		string trimmed = value.Trim();
		if (trimmed.Length == 0 || trimmed == "-")
		{
			return false;
		}
		return !trimmed.Equals("none", StringComparison.OrdinalIgnoreCase) && !trimmed.Equals("null", StringComparison.OrdinalIgnoreCase);
	}

	// "a, b,c" -> { "a", "b", "c" }; a blank cell -> no items.
	public static string[] Split(string value)
	{
		if (!IsValidString(value))
		{
			return new string[0];
		}
		List<string> parts = new List<string>();
		foreach (string part in value.Split(Separators))
		{
			string trimmed = part.Trim();
			if (trimmed.Length > 0)
			{
				parts.Add(trimmed);
			}
		}
		return parts.ToArray();
	}

	// The loaded container of the table whose XML root is containerType (null before the table is loaded).
	public static object GetContainer(Type containerType)
	{
		IXmlTable table = TableRegistry.FindByContainer(containerType);
		return table != null ? table.Container : null;
	}

	// The rows of a container: the items of its member marked [XmlList].
	public static IEnumerable GetListRows(object container)
	{
		Type type = container.GetType();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (field.IsDefined(typeof(XmlListAttribute), true))
			{
				return (field.GetValue(container) as IEnumerable) ?? new object[0];
			}
		}
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (property.IsDefined(typeof(XmlListAttribute), true) && property.GetIndexParameters().Length == 0)
			{
				return (property.GetValue(container, null) as IEnumerable) ?? new object[0];
			}
		}
		throw new InvalidOperationException(type.Name + " marks no member [XmlList]");
	}

	// The key of a row: the value of its member marked [XmlKey].
	public static object GetKeyValue(object row)
	{
		Type type = row.GetType();
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (property.IsDefined(typeof(XmlKeyAttribute), true) && property.GetIndexParameters().Length == 0)
			{
				return property.GetValue(row, null);
			}
		}
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (field.IsDefined(typeof(XmlKeyAttribute), true))
			{
				return field.GetValue(row);
			}
		}
		throw new InvalidOperationException(type.Name + " marks no member [XmlKey]");
	}
}
