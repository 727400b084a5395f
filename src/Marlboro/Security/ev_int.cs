/*
 * Holds an int as two XOR-masked copies under separate keys from GuardKey; every read through
 * Value unmasks both and reports to SecurityManager when they differ. Operators, comparisons,
 * hashing and formatting all go through Value, and each arithmetic result is a new instance with
 * new keys and no customMessage.
 */
using System;

namespace Marlboro.Security
{
	// An int kept masked in memory: its bits XOR a random mask of its own, plus a second copy under another mask;
	// a read whose copies disagree (the memory was changed from outside) is reported to SecurityManager.
	[Serializable]
	public struct ev_int : IEquatable<ev_int>, IComparable<ev_int>, IComparable
	{
		private int key;
		private int hidden;
		private int checkKey;
		private int check;

		// What the value is, for the report of a change found in it.
		public string customMessage;

		public ev_int(int value)
		{
			key = GuardKey.Next();
			checkKey = GuardKey.Next();
			// For value 5 and any key, hidden ^ key gives back 5, and so does check ^ checkKey.
			hidden = value ^ key;
			customMessage = null;
			check = value ^ checkKey;
		}

		public int Value
		{
			get
			{
				int bits = hidden ^ key;
				// Only the constructor writes the four fields, so differing copies mean the memory
				// changed some other way; the read still returns the first copy.
				if (bits != (check ^ checkKey))
				{
					SecurityManager.Instance.ReportTampered(customMessage ?? "ev_int");
				}
				return bits;
			}
		}

		public static implicit operator int(ev_int value)
		{
			return value.Value;
		}

		public static implicit operator ev_int(int value)
		{
			return new ev_int(value);
		}

		/// <summary>
		/// Both operands are read and checked first; overflow wraps in an unchecked context, so
		/// int.MaxValue + 1 gives int.MinValue.
		/// </summary>
		public static ev_int operator +(ev_int a, ev_int b)
		{
			return new ev_int((int)(a.Value + b.Value));
		}

		public static ev_int operator -(ev_int a, ev_int b)
		{
			return new ev_int((int)(a.Value - b.Value));
		}

		public static ev_int operator *(ev_int a, ev_int b)
		{
			return new ev_int((int)(a.Value * b.Value));
		}

		public static ev_int operator /(ev_int a, ev_int b)
		{
			// A zero divisor throws DivideByZeroException, and int.MinValue / -1 throws
			// OverflowException.
			return new ev_int((int)(a.Value / b.Value));
		}

		public static ev_int operator %(ev_int a, ev_int b)
		{
			return new ev_int((int)(a.Value % b.Value));
		}

		public static ev_int operator -(ev_int a)
		{
			return new ev_int((int)(-a.Value));
		}

		public static ev_int operator ++(ev_int a)
		{
			return new ev_int((int)(a.Value + 1));
		}

		public static ev_int operator --(ev_int a)
		{
			return new ev_int((int)(a.Value - 1));
		}

		public static bool operator <(ev_int a, ev_int b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(ev_int a, ev_int b)
		{
			return a.Value > b.Value;
		}

		public static bool operator <=(ev_int a, ev_int b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(ev_int a, ev_int b)
		{
			return a.Value >= b.Value;
		}

		public static bool operator ==(ev_int a, ev_int b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(ev_int a, ev_int b)
		{
			return a.Value != b.Value;
		}

		public bool Equals(ev_int other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			// A boxed int compares by number; any other type, a boxed long included, gives false.
			if (obj is ev_int)
			{
				return Equals((ev_int)obj);
			}
			if (obj is int)
			{
				return Value.Equals((int)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public int CompareTo(ev_int other)
		{
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj is ev_int)
			{
				return CompareTo((ev_int)obj);
			}
			// Anything else goes to int.CompareTo(object): null gives 1, and a non-int throws
			// ArgumentException.
			return Value.CompareTo(obj);
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public string ToString(string format)
		{
			return Value.ToString(format);
		}
	}
}
