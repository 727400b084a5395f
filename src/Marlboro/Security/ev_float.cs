/*
 * Every operation goes through Value, so each comparison, equality test, hash, string form or
 * arithmetic checks both copies first; a mismatch is reported, but the read still returns the
 * first copy's float. Arithmetic and ++/-- never change an instance: they build a new one with
 * fresh keys from GuardKey.Next.
 */
using System;

namespace Marlboro.Security
{
	// A float kept masked in memory: its bits XOR a random mask of its own, plus a second copy under another mask;
	// a read whose copies disagree (the memory was changed from outside) is reported to SecurityManager.
	[Serializable]
	public struct ev_float : IEquatable<ev_float>, IComparable<ev_float>, IComparable
	{
		/// <summary>
		/// key masks hidden and checkKey masks check; default(ev_float) has all four fields at
		/// zero, so it reads as 0f with no report.
		/// </summary>
		private int key;
		private int hidden;
		private int checkKey;
		private int check;

		// What the value is, for the report of a change found in it.
		public string customMessage;

		public ev_float(float value)
		{
			key = GuardKey.Next();
			checkKey = GuardKey.Next();
			// For example, 1.0f has the bits 0x3F800000; with key K, hidden holds 0x3F800000 ^ K,
			// and hidden ^ K gives 0x3F800000 back.
			hidden = BitConverter.SingleToInt32Bits(value) ^ key;
			customMessage = null;
			check = BitConverter.SingleToInt32Bits(value) ^ checkKey;
		}

		public float Value
		{
			get
			{
				// A mismatch is reported under customMessage, or "ev_float" when that is null;
				// nothing rewrites the fields, so every later read reports again.
				int bits = hidden ^ key;
				if (bits != (check ^ checkKey))
				{
					SecurityManager.Instance.ReportTampered(customMessage ?? "ev_float");
				}
				return BitConverter.Int32BitsToSingle(bits);
			}
		}

		public static implicit operator float(ev_float value)
		{
			return value.Value;
		}

		public static implicit operator ev_float(float value)
		{
			return new ev_float(value);
		}

		public static ev_float operator +(ev_float a, ev_float b)
		{
			return new ev_float((float)(a.Value + b.Value));
		}

		public static ev_float operator -(ev_float a, ev_float b)
		{
			return new ev_float((float)(a.Value - b.Value));
		}

		public static ev_float operator *(ev_float a, ev_float b)
		{
			return new ev_float((float)(a.Value * b.Value));
		}

		public static ev_float operator /(ev_float a, ev_float b)
		{
			return new ev_float((float)(a.Value / b.Value));
		}

		public static ev_float operator %(ev_float a, ev_float b)
		{
			return new ev_float((float)(a.Value % b.Value));
		}

		public static ev_float operator -(ev_float a)
		{
			return new ev_float((float)(-a.Value));
		}

		/// <summary>
		/// Returns a new value one higher, and C# assigns it back to the variable in both prefix
		/// and postfix use.
		/// </summary>
		public static ev_float operator ++(ev_float a)
		{
			return new ev_float((float)(a.Value + 1));
		}

		public static ev_float operator --(ev_float a)
		{
			return new ev_float((float)(a.Value - 1));
		}

		public static bool operator <(ev_float a, ev_float b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(ev_float a, ev_float b)
		{
			return a.Value > b.Value;
		}

		public static bool operator <=(ev_float a, ev_float b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(ev_float a, ev_float b)
		{
			return a.Value >= b.Value;
		}

		public static bool operator ==(ev_float a, ev_float b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(ev_float a, ev_float b)
		{
			return a.Value != b.Value;
		}

		/// <summary>
		/// Compares the unmasked floats, not the stored bits, since two equal values carry
		/// different keys.
		/// </summary>
		public bool Equals(ev_float other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is ev_float)
			{
				return Equals((ev_float)obj);
			}
			if (obj is float)
			{
				return Value.Equals((float)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public int CompareTo(ev_float other)
		{
			return Value.CompareTo(other.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj is ev_float)
			{
				return CompareTo((ev_float)obj);
			}
			// Anything else goes to float.CompareTo(object): null counts as smaller, and a
			// non-float argument throws.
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
