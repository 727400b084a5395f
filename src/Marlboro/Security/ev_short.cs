/*
 * Holds a short, sign-extended into int fields, as two XOR-masked copies with separate keys from
 * GuardKey, and compares the copies on every read of Value. All operators and comparisons read
 * Value first. Arithmetic works in int, and the (short) cast cuts the result back to 16 bits
 * before a new instance with new keys is built.
 */
using System;

namespace Marlboro.Security
{
	// A short kept masked in memory: its bits XOR a random mask of its own, plus a second copy under another mask;
	// a read whose copies disagree (the memory was changed from outside) is reported to SecurityManager.
	[Serializable]
	public struct ev_short : IEquatable<ev_short>, IComparable<ev_short>, IComparable
	{
		private int key;
		private int hidden;
		private int checkKey;
		private int check;

		// What the value is, for the report of a change found in it.
		public string customMessage;

		public ev_short(short value)
		{
			key = GuardKey.Next();
			checkKey = GuardKey.Next();
			// The cast sign-extends, so -1 is stored as 32 set bits before masking.
			hidden = (int)value ^ key;
			customMessage = null;
			check = (int)value ^ checkKey;
		}

		public short Value
		{
			get
			{
				int bits = hidden ^ key;
				// All 32 bits are compared, so a change in the upper half is reported even though
				// the (short) cast below drops it.
				if (bits != (check ^ checkKey))
				{
					SecurityManager.Instance.ReportTampered(customMessage ?? "ev_short");
				}
				return (short)bits;
			}
		}

		public static implicit operator short(ev_short value)
		{
			return value.Value;
		}

		public static implicit operator ev_short(short value)
		{
			return new ev_short(value);
		}

		public static ev_short operator +(ev_short a, ev_short b)
		{
			// The sum is computed in int; in an unchecked context 30000 + 10000 = 40000 casts to
			// -25536.
			return new ev_short((short)(a.Value + b.Value));
		}

		public static ev_short operator -(ev_short a, ev_short b)
		{
			return new ev_short((short)(a.Value - b.Value));
		}

		public static ev_short operator *(ev_short a, ev_short b)
		{
			return new ev_short((short)(a.Value * b.Value));
		}

		public static ev_short operator /(ev_short a, ev_short b)
		{
			// short.MinValue / -1 is 32768 in int, which the cast turns into -32768 in an
			// unchecked context; a zero divisor throws DivideByZeroException.
			return new ev_short((short)(a.Value / b.Value));
		}

		public static ev_short operator %(ev_short a, ev_short b)
		{
			return new ev_short((short)(a.Value % b.Value));
		}

		public static ev_short operator -(ev_short a)
		{
			return new ev_short((short)(-a.Value));
		}

		public static ev_short operator ++(ev_short a)
		{
			return new ev_short((short)(a.Value + 1));
		}

		public static ev_short operator --(ev_short a)
		{
			return new ev_short((short)(a.Value - 1));
		}

		public static bool operator <(ev_short a, ev_short b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(ev_short a, ev_short b)
		{
			return a.Value > b.Value;
		}

		public static bool operator <=(ev_short a, ev_short b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(ev_short a, ev_short b)
		{
			return a.Value >= b.Value;
		}

		public static bool operator ==(ev_short a, ev_short b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(ev_short a, ev_short b)
		{
			return a.Value != b.Value;
		}

		public bool Equals(ev_short other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ev_short)
			{
				return Equals((ev_short)obj);
			}
			if (obj is short)
			{
				// A boxed int of the same value is not a short, so it returns false.
				return Value.Equals((short)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public int CompareTo(ev_short other)
		{
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj is ev_short)
			{
				return CompareTo((ev_short)obj);
			}
			// Anything other than an ev_short goes to short.CompareTo(object), which throws
			// ArgumentException for a boxed int.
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
