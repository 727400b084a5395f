using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Marlboro.Xml
{
	// A table read from XML: C is the XML root (a container holding the rows), V the value served per key K,
	// T the table class itself. Instance and Items are per table; the rows go into Items by the member the
	// row type marks with [XmlKey], from the container's list marked with [XmlList], unless the table builds
	// its items itself (OnLoad).
	public abstract class BaseTable<K, V, C, T> : IXmlTable
		where T : BaseTable<K, V, C, T>, new()
		where C : class
	{
		private static T instance;
		private static readonly Dictionary<K, V> items = new Dictionary<K, V>();

		private C container;
		private bool isLoaded;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new T();
				}
				return instance;
			}
		}

		public static Dictionary<K, V> Items
		{
			get { return items; }
		}

		public virtual string TableName
		{
			get { return typeof(T).Name; }
		}

		public Type ContainerType
		{
			get { return typeof(C); }
		}

		public C Container
		{
			get { return container; }
		}

		object IXmlTable.Container
		{
			get { return container; }
		}

		public bool IsLoaded
		{
			get { return isLoaded; }
		}

		public void Load(string xml)
		{
			C loaded = XmlUtil.Deserialize<C>(xml);
			if (loaded == null)
			{
				throw new InvalidOperationException(string.Format("{0}: the XML holds no {1}", TableName, typeof(C).Name));
			}
			Load(loaded);
		}

		public void Load(C loaded)
		{
			container = loaded;
			items.Clear();
			OnLoad(loaded);
			isLoaded = true;
		}

		public void LoadEmpty()
		{
			container = null;
			items.Clear();
			OnLoad(null);
			isLoaded = true;
		}

		// Drops what was loaded: the table is empty and not loaded until it is loaded again (so a load after
		// a change of language reads the new one).
		public void Release()
		{
			container = null;
			items.Clear();
			isLoaded = false;
		}

		// Fills Items from the container. The default: every row of the [XmlList] list, keyed by its [XmlKey] member.
		protected virtual void OnLoad(C loaded)
		{
			if (loaded == null)
			{
				return;
			}
			foreach (object row in XmlUtil.GetListRows(loaded))
			{
				if (!(row is V))
				{
					continue;
				}
				object key = XmlUtil.GetKeyValue(row);
				if (key == null)
				{
					continue;
				}
				items[(K)ConvertKey(key)] = (V)row;
			}
		}

		private static object ConvertKey(object key)
		{
			if (key is K)
			{
				return key;
			}
			Type target = typeof(K);
			if (target.IsEnum)
			{
				return key is string ? Enum.Parse(target, (string)key) : Enum.ToObject(target, key);
			}
			return Convert.ChangeType(key, target);
		}

		// The value of a key the table has (a key it lacks throws, as Items[key] does).
		public V this[K key]
		{
			get { return items[key]; }
		}

		public V Get(K key)
		{
			V value;
			items.TryGetValue(key, out value);
			return value;
		}

		public bool TryGet(K key, out V value)
		{
			return items.TryGetValue(key, out value);
		}

		public bool Exists(K key)
		{
			return items.ContainsKey(key);
		}

		public V FindOne(Predicate<V> match)
		{
			foreach (V value in items.Values)
			{
				if (match(value))
				{
					return value;
				}
			}
			return default(V);
		}

		public List<V> FindAll(Predicate<V> match)
		{
			List<V> found = new List<V>();
			foreach (V value in items.Values)
			{
				if (match(value))
				{
					found.Add(value);
				}
			}
			return found;
		}
	}
}
