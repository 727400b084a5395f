/*
 * Finds the table classes by reflection and reaches each one's singleton through its public static
 * Instance property. TableTypes is built once, on first use, and then cached; Tables and
 * FindByContainer walk it again on every call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Marlboro.Xml
{
	// Every table class of the program (each class deriving from BaseTable), found once by reflection.
	public static class TableRegistry
	{
		private static List<Type> tableTypes;

		public static List<Type> TableTypes
		{
			get
			{
				if (tableTypes == null)
				{
					tableTypes = new List<Type>();
					foreach (Type type in typeof(IXmlTable).Assembly.GetTypes())
					{
						if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(IXmlTable).IsAssignableFrom(type))
						{
							tableTypes.Add(type);
						}
					}
					// Sorted by full name so the tables come in the same order on every run.
					tableTypes.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
				}
				return tableTypes;
			}
		}

		// The table's single instance: the static Instance its BaseTable base class serves.
		public static IXmlTable GetTable(Type tableType)
		{
			for (Type t = tableType; t != null; t = t.BaseType)
			{
				// FlattenHierarchy lets the Instance inherited from BaseTable be found from the
				// table class itself.
				PropertyInfo property = t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				if (property != null && typeof(IXmlTable).IsAssignableFrom(property.PropertyType))
				{
					return (IXmlTable)property.GetValue(null, null);
				}
			}
			// A type with no such property gives null, which Tables skips.
			return null;
		}

		public static IEnumerable<IXmlTable> Tables
		{
			get
			{
				foreach (Type type in TableTypes)
				{
					IXmlTable table = GetTable(type);
					if (table != null)
					{
						yield return table;
					}
				}
			}
		}

		public static IXmlTable FindByContainer(Type containerType)
		{
			foreach (IXmlTable table in Tables)
			{
				// The first match in name order is returned.
				if (table.ContainerType == containerType)
				{
					return table;
				}
			}
			return null;
		}
	}
}
