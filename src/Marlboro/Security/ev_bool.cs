using System;

namespace Marlboro.Security
{
	// A bool kept masked in memory: its bits XOR a random mask of its own, plus a second copy under another mask;
	// a read whose copies disagree (the memory was changed from outside) is reported to SecurityManager.
	[Serializable]
	public struct ev_bool : IEquatable<ev_bool>, IComparable<ev_bool>, IComparable
	{
		private int key;
		private int hidden;
		private int checkKey;
		private int check;

		// What the value is, for the report of a change found in it.
		public string customMessage;

		public ev_bool(bool value)
		{
			key = GuardKey.Next();
			checkKey = GuardKey.Next();
			hidden = (value ? 1 : 0) ^ key;
			customMessage = null;
			check = (value ? 1 : 0) ^ checkKey;
		}

		public bool Value
		{
			get
			{
				int bits = hidden ^ key;
				if (bits != (check ^ checkKey))
				{
					SecurityManager.Instance.ReportTampered(customMessage ?? "ev_bool");
				}
				return bits != 0;
			}
		}

		public static implicit operator bool(ev_bool value)
		{
			return value.Value;
		}

		public static implicit operator ev_bool(bool value)
		{
			return new ev_bool(value);
		}

		public static bool operator !(ev_bool a)
		{
			return !a.Value;
		}

		public static bool operator ==(ev_bool a, ev_bool b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(ev_bool a, ev_bool b)
		{
			return a.Value != b.Value;
		}

		public bool Equals(ev_bool other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ev_bool)
			{
				return Equals((ev_bool)obj);
			}
			if (obj is bool)
			{
				return Value.Equals((bool)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public int CompareTo(ev_bool other)
		{
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj is ev_bool)
			{
				return CompareTo((ev_bool)obj);
			}
			return Value.CompareTo(obj);
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
