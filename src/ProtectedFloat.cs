/*
 * Stores a float masked by a random integer chosen per instance. InternalType reinterprets the
 * float's bits as an int, and the stored _value is those bits XORed with _secret; Value undoes the
 * XOR and reinterprets the result back. Arithmetic, conversions and formatting go through Value.
 * Every instance built by the constructor, including the results of operators and conversions,
 * gets a fresh secret from ObraTix.Random.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
[Serializable]
public struct ProtectedFloat : IDisposable, IEquatable<ProtectedFloat>, IFormattable
{
    /// <summary>
    /// Both fields share offset 0, so writing Value and reading I0 yields the raw IEEE bits; for
    /// example, 1.0f gives 0x3F800000.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct InternalType
    {
        [FieldOffset(0)]
        internal float Value;
        [FieldOffset(0)]
        internal int I0;

        public InternalType(float f)
        {
            // A struct constructor must assign every field, so the overlapping field is set first
            // and the second write decides the content.
            I0 = 0;
            Value = f;
        }

        public InternalType(int i)
        {
            Value = 0;
            I0 = i;
        }
    }

    [SerializeField, HideInInspector]
    private int _value;
    [SerializeField, HideInInspector]
    private int _secret;

    internal ProtectedFloat(float value = 0)
    {
        _secret = ObraTix.Random.Next();
        // With secret 0x0000FFFF, 1.0f is stored as 0x3F80FFFF; reading XORs with the same secret
        // to get 0x3F800000 back.
        _value = new InternalType(value).I0 ^ _secret;
    }

    internal float Value
    {
        get
        {
            return new InternalType(_value ^ _secret).Value;
        }
        set
        {
            _value = new InternalType(value).I0 ^ _secret;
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
        return Value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj is ProtectedFloat)
        {
            var f = (ProtectedFloat)obj;
			// XORing both secrets into the other instance's _value leaves its bits masked by this
			// secret alone, so instances with different secrets are compared by their bits. Equal
			// bits give true, so a NaN can match itself, while 0f and -0f differ.
			return (this._value == (f._value ^ this._secret ^ f._secret));
        }
        if (obj is float)
        {
            // Other numeric types are compared with the decoded float after the usual numeric
            // conversion; any other type, including null, gives false.
            return this.Value == (float)obj;
        }
        if (obj is long)
        {
            return this.Value == (long)obj;
        }
        if (obj is ulong)
        {
            return this.Value == (ulong)obj;
        }
        if (obj is int)
        {
            return this.Value == (int)obj;
        }
        if (obj is uint)
        {
            return this.Value == (uint)obj;
        }
        if (obj is byte)
        {
            return this.Value == (byte)obj;
        }
        if (obj is short)
        {
            return this.Value == (short)obj;
        }
        if (obj is ushort)
        {
            return this.Value == (ushort)obj;
        }
        return false;
    }

    bool IEquatable<ProtectedFloat>.Equals(ProtectedFloat v)
    {
		return (this._value == (v._value ^ this._secret ^ v._secret));
    }

    public static bool operator ==(ProtectedFloat val1, ProtectedFloat val2)
    {
        return val1.Equals(val2);
    }

    public static bool operator !=(ProtectedFloat val1, ProtectedFloat val2)
    {
        return !(val1.Equals(val2));
    }

    public static bool operator ==(ProtectedFloat val1, float val2)
    {
        return val1.Equals(val2);
    }

    public static bool operator !=(ProtectedFloat val1, float val2)
    {
        return !(val1.Equals(val2));
    }

	public static bool operator ==(float val2, ProtectedFloat val1)
    {
        return val1.Equals(val2);
    }

	public static bool operator !=(float val2, ProtectedFloat val1)
    {
        return !(val1.Equals(val2));
    }

    public static bool operator ==(ProtectedFloat val1, int val2)
    {
        return val1.Equals(val2);
    }

    public static bool operator !=(ProtectedFloat val1, int val2)
    {
        return !(val1.Equals(val2));
    }

    public static bool operator ==(ProtectedFloat val1, object val2)
    {
        return val1.Equals(val2);
    }

    public static bool operator !=(ProtectedFloat val1, object val2)
    {
        return !(val1.Equals(val2));
    }

    public static ProtectedFloat operator +(ProtectedFloat f1, ProtectedFloat f2)
    {
        return new ProtectedFloat(f1.Value + f2.Value);
    }

    public static ProtectedFloat operator -(ProtectedFloat f1, ProtectedFloat f2)
    {
        return new ProtectedFloat(f1.Value - f2.Value);
    }

    /// <summary>
    /// The float result converts implicitly into a new instance with a new secret.
    /// </summary>
    public static ProtectedFloat operator ++(ProtectedFloat d)
    {
        return d.Value + 1;
    }
    public static ProtectedFloat operator --(ProtectedFloat d)
    {
        return d.Value - 1;
    }

    public static implicit operator float(ProtectedFloat d)
    {
        return d.Value;
    }

    public static implicit operator ProtectedFloat(float d)
    {
        return new ProtectedFloat(d);
    }
}
