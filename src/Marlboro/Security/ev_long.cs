/*
 * Holds a long as two XOR-masked copies, each under its own 64-bit key from GuardKey.NextLong, and
 * checks them against each other on every read of Value. Arithmetic, comparison, hashing and
 * string forms all read Value first, so each one runs the check. Arithmetic builds a fresh
 * instance, so customMessage is not carried into results, and their reports fall back to
 * "ev_long".
 */
using System;

namespace Marlboro.Security
{
	// A long kept masked in memory: its bits XOR a random mask of its own, plus a second copy under another mask;
	// a read whose copies disagree (the memory was changed from outside) is reported to SecurityManager.
	[Serializable]
	public struct ev_long : IEquatable<ev_long>, IComparable<ev_long>, IComparable
	{
		private long key;
		private long hidden;
		private long checkKey;
		private long check;

		// What the value is, for the report of a change found in it.
		public string customMessage;

		public ev_long(long value)
		{
			key = GuardKey.NextLong();
			checkKey = GuardKey.NextLong();
			hidden = value ^ key;
			customMessage = null;
			check = value ^ checkKey;
		}

		public long Value
		{
			get
			{
				long bits = hidden ^ key;
				// The two copies can differ only if a field changed outside the constructor; after
				// the report the first copy is returned anyway.
				if (bits != (check ^ checkKey))
				{
					SecurityManager.Instance.ReportTampered(customMessage ?? "ev_long");
				}
				return bits;
			}
		}

		public static implicit operator long(ev_long value)
		{
			return value.Value;
		}

		public static implicit operator ev_long(long value)
		{
			return new ev_long(value);
		}

		/// <summary>
		/// long.MaxValue + 1 wraps to long.MinValue in an unchecked context and throws
		/// OverflowException in a checked one.
		/// </summary>
		public static ev_long operator +(ev_long a, ev_long b)
		{
			return new ev_long((long)(a.Value + b.Value));
		}

		public static ev_long operator -(ev_long a, ev_long b)
		{
			return new ev_long((long)(a.Value - b.Value));
		}

		public static ev_long operator *(ev_long a, ev_long b)
		{
			return new ev_long((long)(a.Value * b.Value));
		}

		public static ev_long operator /(ev_long a, ev_long b)
		{
			// A zero divisor throws DivideByZeroException before a new instance is built.
			return new ev_long((long)(a.Value / b.Value));
		}

		public static ev_long operator %(ev_long a, ev_long b)
		{
			return new ev_long((long)(a.Value % b.Value));
		}

		public static ev_long operator -(ev_long a)
		{
			return new ev_long((long)(-a.Value));
		}

		public static ev_long operator ++(ev_long a)
		{
			return new ev_long((long)(a.Value + 1));
		}

		public static ev_long operator --(ev_long a)
		{
			return new ev_long((long)(a.Value - 1));
		}

		public static bool operator <(ev_long a, ev_long b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(ev_long a, ev_long b)
		{
			return a.Value > b.Value;
		}

		public static bool operator <=(ev_long a, ev_long b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(ev_long a, ev_long b)
		{
			return a.Value >= b.Value;
		}

		public static bool operator ==(ev_long a, ev_long b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(ev_long a, ev_long b)
		{
			return a.Value != b.Value;
		}

		public bool Equals(ev_long other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ev_long)
			{
				return Equals((ev_long)obj);
			}
			// Only a boxed long matches by number; a boxed int of the same value returns false.
			if (obj is long)
			{
				return Value.Equals((long)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Equal values under different keys hash alike, as Equals needs.
			return Value.GetHashCode();
		}

		public int CompareTo(ev_long other)
		{
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj is ev_long)
			{
				return CompareTo((ev_long)obj);
			}
			// A boxed int here throws ArgumentException, since long.CompareTo(object) accepts only
			// a long or null.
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
