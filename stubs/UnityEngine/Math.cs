// Stand-in for Unity's maths types (Vector2, Vector3, Quaternion, Color, Matrix4x4, Rect, Mathf): only the members
// that the project calls, with Unity's conventions (left-handed, Euler angles applied Z, then X, then Y).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds value types whose operators work component by component. Vector2 maths runs through
    /// Vector3 by the implicit conversions, with z set to zero. Quaternion composes Euler rotations
    /// from one-axis quaternions and rotates a vector with the cross-product form, which holds for
    /// unit quaternions.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1, 1); }
        }

        public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t)
        {
            return Vector3.Lerp(_a, _b, _t);
        }

        public static float Distance(Vector2 _a, Vector2 _b)
        {
            return Vector3.Distance(_a, _b);
        }

        public static implicit operator Vector2(Vector3 _vector)
        {
            return new Vector2(_vector.x, _vector.y);
        }

        public static implicit operator Vector3(Vector2 _vector)
        {
            return new Vector3(_vector.x, _vector.y, 0);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public Vector3(float _x, float _y) : this(_x, _y, 0)
        {
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 down
        {
            get { return new Vector3(0, -1, 0); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0, 0, 1); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get { return magnitude > 1e-5f ? this / magnitude : zero; }
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        }

        public static Vector3 operator -(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        }

        public static Vector3 operator *(Vector3 _a, float _d)
        {
            return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
        }

        public static Vector3 operator /(Vector3 _a, float _d)
        {
            return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);
        }

        // As in Unity, vectors closer than 1e-5 are equal.
        public static bool operator ==(Vector3 _a, Vector3 _b)
        {
            return (_a - _b).magnitude < 1e-5f;
        }

        public static bool operator !=(Vector3 _a, Vector3 _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return _other is Vector3 && this == (Vector3)_other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Math.Clamp(_t, 0, 1);
            return _a + (_b - _a) * _t;
        }

        public static float Distance(Vector3 _a, Vector3 _b)
        {
            return (_a - _b).magnitude;
        }

        public static Vector3 Scale(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
        }

        // The inverse of Scale; a zero scale gives zero.
        internal static Vector3 divide(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_b.x == 0 ? 0 : _a.x / _b.x, _b.y == 0 ? 0 : _a.y / _b.y, _b.z == 0 ? 0 : _a.z / _b.z);
        }

        internal static Vector3 cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return axis(0, 1, 0, _y) * axis(1, 0, 0, _x) * axis(0, 0, 1, _z);
        }

        public static Quaternion Euler(Vector3 _euler)
        {
            return Euler(_euler.x, _euler.y, _euler.z);
        }

        static Quaternion axis(float _x, float _y, float _z, float _degrees)
        {
            double half = _degrees * Math.PI / 360;
            float sin = (float)Math.Sin(half);
            return new Quaternion(_x * sin, _y * sin, _z * sin, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double sinX = Math.Clamp(2 * (w * x - y * z), -1, 1);
                double angleX = Math.Asin(sinX);
                double angleY = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double angleZ = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(degrees(angleX), degrees(angleY), degrees(angleZ));
            }
        }

        static float degrees(double _radians)
        {
            double angle = _radians * 180 / Math.PI;
            return (float)(angle < 0 ? angle + 360 : angle);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 axis = new Vector3(_q.x, _q.y, _q.z);
            Vector3 t = Vector3.cross(axis, _v) * 2;
            return _v + t * _q.w + Vector3.cross(axis, t);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color red
        {
            get { return new Color(1, 0, 0, 1); }
        }

        public static Color green
        {
            get { return new Color(0, 1, 0, 1); }
        }

        public static Color blue
        {
            get { return new Color(0, 0, 1, 1); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color clear
        {
            get { return new Color(0, 0, 0, 0); }
        }

        public static Color Lerp(Color _a, Color _b, float _t)
        {
            _t = Math.Clamp(_t, 0, 1);
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }

        /// <summary>
        /// Compares exactly in this stub, unlike Unity, whose Color equality goes through Vector4
        /// and so treats colours closer than about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Color _a, Color _b)
        {
            return _a.r == _b.r && _a.g == _b.g && _a.b == _b.b && _a.a == _b.a;
        }

        public static bool operator !=(Color _a, Color _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return _other is Color && this == (Color)_other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Matrix4x4
    {
        /// <summary>
        /// A default Matrix4x4 has no array in this stub, so its indexer and its product throw,
        /// unlike Unity, where such a matrix is all zeros.
        /// </summary>
        float[] mValues;

        Matrix4x4(float[] _values)
        {
            mValues = _values;
        }

        public float this[int _row, int _column]
        {
            get { return mValues[_row * 4 + _column]; }
        }

        public static Matrix4x4 Scale(Vector3 _scale)
        {
            return new Matrix4x4(new float[] { _scale.x, 0, 0, 0, 0, _scale.y, 0, 0, 0, 0, _scale.z, 0, 0, 0, 0, 1 });
        }

        internal static Matrix4x4 Perspective(float _fieldOfView, float _aspect, float _near, float _far)
        {
            float focal = 1 / (float)Math.Tan(_fieldOfView * Math.PI / 360);
            return new Matrix4x4(new float[] { focal / _aspect, 0, 0, 0, 0, focal, 0, 0, 0, 0, -(_far + _near) / (_far - _near), -2 * _far * _near / (_far - _near), 0, 0, -1, 0 });
        }

        public static Matrix4x4 operator *(Matrix4x4 _a, Matrix4x4 _b)
        {
            float[] values = new float[16];
            for (int i = 0; i < 16; i++)
            {
                for (int k = 0; k < 4; k++)
                {
                    values[i] += _a[i / 4, k] * _b[k, i % 4];
                }
            }
            return new Matrix4x4(values);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float _value)
        {
            return Math.Abs(_value);
        }

        public static float Round(float _value)
        {
            return (float)Math.Round(_value, MidpointRounding.ToEven);
        }

        public static float Atan2(float _y, float _x)
        {
            return (float)Math.Atan2(_y, _x);
        }
    }
}
