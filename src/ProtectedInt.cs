/*
 * Holds an int XORed with a random secret chosen per instance. Value undoes the mask. Arithmetic,
 * comparisons and conversions decode first, and their results become new instances with fresh
 * secrets.
 */
using System;
using UnityEngine;

[Serializable]
public struct ProtectedInt : IDisposable, IEquatable<ProtectedInt>, IFormattable
{
	[SerializeField, HideInInspector]
	private int _value;
	[SerializeField, HideInInspector]
	private int _secret;

	internal ProtectedInt(int value = 0)
	{
		_secret = ObraTix.Random.Next();
		// With value 10 and secret 6, _value is 12; Value computes 12 ^ 6 = 10.
		_value = value ^ _secret;
	}
	/// <summary>
	/// Takes a value that is already masked together with its secret, so a stored pair can be
	/// rebuilt unchanged.
	/// </summary>
	internal ProtectedInt(int endrypted_value, int secret)
	{
		_value = endrypted_value;
		_secret = secret;
	}

	internal int Value
	{
		get
		{
			return _value ^ _secret;
		}

		set
		{
			_value = value ^ _secret;
		}
	}

	public void Dispose()
	{
		_secret = 0;
		_value = 0;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
	public string ToString(string format, IFormatProvider formatProvider)
	{
		return Value.ToString(format, formatProvider);
	}
	public string ToString(string format)
	{
		return Value.ToString(format);
	}

	public override int GetHashCode()
	{
		// Hashing the decoded value keeps equal numbers with different secrets in the same bucket.
		return Value;
	}

	public override bool Equals(object obj)
	{
		if (obj is ProtectedInt)
		{
			var f = (ProtectedInt)obj;
			// XORing in both secrets leaves the other value masked by this secret, so the masked
			// fields compare directly without decoding either side.
			return (this._value == (f._value ^ this._secret ^ f._secret));
		}
		if (obj is int)
		{
			var f = (int)obj;
			return (this._value == (f ^ this._secret));
		}
		if (obj is long)
		{
			return this.Value == (long)obj;
		}
		if (obj is ulong)
		{
			// A negative value would wrap to a huge ulong, so it is ruled out before the cast.
			return this.Value >= 0 && (ulong)this.Value == (ulong)obj;
		}
		if (obj is int)
		{
			return this.Value == (int)obj;
		}
		if (obj is uint)
		{
			return this.Value == (long)(uint)obj;
		}
		if (obj is byte)
		{
			return this.Value == (long)(byte)obj;
		}
		if (obj is short)
		{
			return this.Value == (long)(short)obj;
		}
		if (obj is ushort)
		{
			return this.Value == (long)(ushort)obj;
		}
		// Other types, including null, fall through to ValueType.Equals, which returns false when
		// the types differ.
		return base.Equals(obj);
	}

	bool IEquatable<ProtectedInt>.Equals(ProtectedInt v)
	{

		return (this._value == (v._value ^ this._secret ^ v._secret));
	}

	public static bool operator ==(ProtectedInt val1, ProtectedInt val2)
	{
		return val1.Equals(val2);
	}

	public static bool operator !=(ProtectedInt val1, ProtectedInt val2)
	{
		return !(val1.Equals(val2));
	}

	public static bool operator ==(ProtectedInt val1, int val2)
	{
		return val1.Equals(val2);
	}

	public static bool operator !=(ProtectedInt val1, int val2)
	{
		return !(val1.Equals(val2));
	}

	public static bool operator ==(int val2, ProtectedInt val1)
	{
		return val1.Equals(val2);
	}

	public static bool operator !=(int val2, ProtectedInt val1)
	{
		return !(val1.Equals(val2));
	}

	public static ProtectedInt operator +(ProtectedInt f1, ProtectedInt f2)
	{
		return new ProtectedInt(f1.Value + f2.Value);
	}

	public static ProtectedInt operator -(ProtectedInt f1, ProtectedInt f2)
	{
		return new ProtectedInt(f1.Value - f2.Value);
	}

	public static bool operator >(ProtectedInt f1, ProtectedInt f2)
	{
		return (f1.Value > f2.Value);
	}
	public static bool operator <(ProtectedInt f1, ProtectedInt f2)
	{
		return (f1.Value < f2.Value);
	}


	public static bool operator <=(ProtectedInt f1, ProtectedInt f2)
	{
		return (f1.Value <= f2.Value);
	}
	public static bool operator >=(ProtectedInt f1, ProtectedInt f2)
	{
		return (f1.Value >= f2.Value);
	}

	public static ProtectedInt operator ++(ProtectedInt d)
	{
		// The int result converts implicitly into a new instance with a fresh secret.
		return d.Value + 1;
	}

	public static ProtectedInt operator --(ProtectedInt d)
	{
		return d.Value - 1;
	}

	public static implicit operator int(ProtectedInt d)
	{
		return d.Value;
	}

	public static implicit operator ProtectedInt(int d)
	{
		return new ProtectedInt(d);
	}
}
