// Stand-in for RobotStudio (ABB.Robotics.Math): the vector, matrix and quaternion math that RS_3DP calls.
// Written from RS_3DP's callers; real math, with fields where the add-in writes fields.
using System;

namespace ABB.Robotics.Math
{
    public static class Globals
    {
        public static double DegToRad(double deg) { return deg * System.Math.PI / 180.0; }
        public static double RadToDeg(double rad) { return rad * 180.0 / System.Math.PI; }
    }

    public struct Vector3
    {
        public double x, y, z;
        public Vector3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(double value) : this(value, value, value) { }
        public static Vector3 XVector => new Vector3(1, 0, 0);
        public static Vector3 YVector => new Vector3(0, 1, 0);
        public static Vector3 ZVector => new Vector3(0, 0, 1);
        public static Vector3 ZeroVector => new Vector3(0, 0, 0);
        public double Length() { return System.Math.Sqrt(x * x + y * y + z * z); }
        public double Distance(Vector3 v) { return (this - v).Length(); }
        public double Dot(Vector3 v) { return x * v.x + y * v.y + z * v.z; }
        public Vector3 Cross(Vector3 v) { return new Vector3(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x); }
        public void Normalize() { double l = Length(); if (l > 0) { x /= l; y /= l; z /= l; } }
        public Vector3 Normalized() { Vector3 v = this; v.Normalize(); return v; }
        public bool AlmostEquals(Vector3 v) { return Distance(v) < 1e-9; }

        /// <summary>A unit vector perpendicular to this one.</summary>
        public Vector3 Normal()
        {
            Vector3 other = System.Math.Abs(x) <= System.Math.Abs(y) && System.Math.Abs(x) <= System.Math.Abs(z) ? XVector
                : System.Math.Abs(y) <= System.Math.Abs(z) ? YVector : ZVector;
            return Cross(other).Normalized();
        }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() * 7) ^ (z.GetHashCode() * 13); }
        public double Angle(Vector3 v)
        {
            double l = Length() * v.Length();
            return l == 0 ? 0 : System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, Dot(v) / l)));
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, double s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        public static Vector3 operator *(double s, Vector3 a) { return a * s; }
        public override string ToString() { return "[" + x + "," + y + "," + z + "]"; }
    }

    /// <summary>Rotation matrix with column vectors x, y, z.</summary>
    public struct Matrix3
    {
        public Vector3 x, y, z;
        public Matrix3(Vector3 x, Vector3 y, Vector3 z) { this.x = x; this.y = y; this.z = z; }
        public static Matrix3 operator *(Matrix3 a, Matrix3 b) { return new Matrix3(a * b.x, a * b.y, a * b.z); }
        public static Vector3 operator *(Matrix3 a, Vector3 v) { return a.x * v.x + a.y * v.y + a.z * v.z; }
        public Matrix3 Transpose()
        {
            return new Matrix3(new Vector3(x.x, y.x, z.x), new Vector3(x.y, y.y, z.y), new Vector3(x.z, y.z, z.z));
        }

        /// <summary>Rotation of angle (radians) about a unit axis (Rodrigues).</summary>
        public static Matrix3 AxisAngle(Vector3 axis, double angle)
        {
            axis.Normalize();
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle), t = 1 - c;
            double ax = axis.x, ay = axis.y, az = axis.z;
            return new Matrix3(
                new Vector3(t * ax * ax + c, t * ax * ay + s * az, t * ax * az - s * ay),
                new Vector3(t * ax * ay - s * az, t * ay * ay + c, t * ay * az + s * ax),
                new Vector3(t * ax * az + s * ay, t * ay * az - s * ax, t * az * az + c));
        }

        /// <summary>R = Rz(v.z) * Ry(v.y) * Rx(v.x), angles in radians.</summary>
        public static Matrix3 FromEulerZYX(Vector3 v)
        {
            return AxisAngle(Vector3.ZVector, v.z) * AxisAngle(Vector3.YVector, v.y) * AxisAngle(Vector3.XVector, v.x);
        }

        public Vector3 EulerZYX
        {
            get
            {
                double ry = System.Math.Asin(System.Math.Max(-1, System.Math.Min(1, -x.z)));
                if (System.Math.Abs(x.z) < 1 - 1e-12)
                    return new Vector3(System.Math.Atan2(y.z, z.z), ry, System.Math.Atan2(x.y, x.x));
                return new Vector3(System.Math.Atan2(-z.y, y.y), ry, 0);
            }
        }

        public Quaternion Quaternion
        {
            get
            {
                double tr = x.x + y.y + z.z, q1, q2, q3, q4;
                if (tr > 0)
                {
                    double s = System.Math.Sqrt(tr + 1) * 2;
                    q1 = 0.25 * s; q2 = (y.z - z.y) / s; q3 = (z.x - x.z) / s; q4 = (x.y - y.x) / s;
                }
                else if (x.x > y.y && x.x > z.z)
                {
                    double s = System.Math.Sqrt(1 + x.x - y.y - z.z) * 2;
                    q1 = (y.z - z.y) / s; q2 = 0.25 * s; q3 = (y.x + x.y) / s; q4 = (z.x + x.z) / s;
                }
                else if (y.y > z.z)
                {
                    double s = System.Math.Sqrt(1 + y.y - x.x - z.z) * 2;
                    q1 = (z.x - x.z) / s; q2 = (y.x + x.y) / s; q3 = 0.25 * s; q4 = (z.y + y.z) / s;
                }
                else
                {
                    double s = System.Math.Sqrt(1 + z.z - x.x - y.y) * 2;
                    q1 = (x.y - y.x) / s; q2 = (z.x + x.z) / s; q3 = (z.y + y.z) / s; q4 = 0.25 * s;
                }
                return new Quaternion(q1, q2, q3, q4);
            }
        }
    }

    public struct Quaternion
    {
        public double q1, q2, q3, q4;
        public Quaternion(double q1, double q2, double q3, double q4) { this.q1 = q1; this.q2 = q2; this.q3 = q3; this.q4 = q4; }
    }

    /// <summary>Homogeneous frame: rotation columns x, y, z and translation t.</summary>
    public struct Matrix4
    {
        public Vector3 x, y, z, t;

        public Matrix4() : this(Vector3.ZeroVector) { }
        public Matrix4(Vector3 translation)
        {
            x = Vector3.XVector; y = Vector3.YVector; z = Vector3.ZVector; t = translation;
        }
        public Matrix4(Vector3 translation, Vector3 eulerZYX) : this(translation) { EulerZYX = eulerZYX; }
        public Matrix4(Vector3 x, Vector3 y, Vector3 z, Vector3 t) { this.x = x; this.y = y; this.z = z; this.t = t; }

        public static Matrix4 Identity => new Matrix4(Vector3.ZeroVector);

        public Vector3 Translation { get { return t; } set { t = value; } }

        public Matrix3 UpperLeft
        {
            get { return new Matrix3(x, y, z); }
            set { x = value.x; y = value.y; z = value.z; }
        }

        public Vector3 EulerZYX
        {
            get { return UpperLeft.EulerZYX; }
            set { UpperLeft = Matrix3.FromEulerZYX(value); }
        }

        public Quaternion Quaternion => UpperLeft.Quaternion;

        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            Matrix3 r = a.UpperLeft;
            return new Matrix4(r * b.x, r * b.y, r * b.z, r * b.t + a.t);
        }

        public Vector3 MultiplyPoint(Vector3 p) { return UpperLeft * p + t; }

        public Matrix4 Inverse()
        {
            Matrix3 rt = UpperLeft.Transpose();
            Vector3 ti = -(rt * t);
            return new Matrix4(rt.x, rt.y, rt.z, ti);
        }

        public void TranslateLocal(double dx, double dy, double dz) { t = t + x * dx + y * dy + z * dz; }
        public void TranslateLocal(Vector3 v) { TranslateLocal(v.x, v.y, v.z); }

        /// <summary>Rotates the frame by angle (radians) about an axis (world directions) through point.</summary>
        public void Rotate(Vector3 point, Vector3 axis, double angle)
        {
            Matrix3 r = Matrix3.AxisAngle(axis, angle);
            x = r * x; y = r * y; z = r * z;
            t = r * (t - point) + point;
        }

        /// <summary>Rotates the frame about an axis through its own origin.</summary>
        public void Rotate(Vector3 axis, double angle) { Rotate(t, axis, angle); }

        /// <summary>Origin at origin, x axis towards xPoint, z axis in the plane of zPoint.</summary>
        public static Matrix4 FromTwoPointXZ(Vector3 origin, Vector3 xPoint, Vector3 zPoint)
        {
            Vector3 vx = (xPoint - origin).Normalized();
            Vector3 vz = zPoint - origin;
            Vector3 vy = vz.Cross(vx).Normalized();
            vz = vx.Cross(vy);
            return new Matrix4(vx, vy, vz, origin);
        }

        /// <summary>Origin at origin, x axis towards xPoint, y axis in the plane of yPoint.</summary>
        public static Matrix4 FromTwoPointXY(Vector3 origin, Vector3 xPoint, Vector3 yPoint)
        {
            Vector3 vx = (xPoint - origin).Normalized();
            Vector3 vz = vx.Cross(yPoint - origin).Normalized();
            return new Matrix4(vx, vz.Cross(vx), vz, origin);
        }

        public static Matrix4 FromThreePoint(Vector3 origin, Vector3 xPoint, Vector3 yPoint)
        {
            return FromTwoPointXY(origin, xPoint, yPoint);
        }

        /// <summary>The frame b expressed relative to the frame a.</summary>
        public static Matrix4 RelativeMatrix(Matrix4 a, Matrix4 b) { return a.Inverse() * b; }
    }
}
