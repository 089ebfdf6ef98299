// Stand-in for the Unity engine's UnityEngine: only the members that SolverCCD calls.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => Dot(this, this);

        public Vector3 normalized => sqrMagnitude > 1e-10f ? this * (1f / MathF.Sqrt(sqrMagnitude)) : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a - b).sqrMagnitude);

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            float n = planeNormal.sqrMagnitude;
            // Unity uses Mathf.Epsilon as this cutoff, so normals with squared length below 1e-12
            // come back unprojected here but are projected in Unity.
            return n < 1e-12f ? vector : vector - planeNormal * (Dot(vector, planeNormal) / n);
        }

        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float d = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (d < 1e-15f) return 0f;
            float angle = MathF.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
            return angle * Mathf.Sign(Dot(axis, Cross(from, to)));
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * MathF.PI / 360f;
            Vector3 u = axis.normalized * MathF.Sin(half);
            return new Quaternion(u.x, u.y, u.z, MathF.Cos(half));
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            // Unlike Unity, which returns 0 once the absolute dot exceeds 1 − 1e-6, this stub
            // returns the raw small angle for nearly equal rotations.
            return 2f * MathF.Acos(MathF.Min(MathF.Abs(dot), 1f)) * Mathf.Rad2Deg;
        }

        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            float c = Mathf.Clamp(w, -1f, 1f);
            float s = MathF.Sqrt(1f - c * c);
            angle = 2f * MathF.Acos(c) * Mathf.Rad2Deg;
            axis = s < 1e-6f ? Vector3.right : new Vector3(x / s, y / s, z / s);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }

    public class Transform
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>
        /// Scale is not modelled here, whereas Unity also multiplies localPosition by the parent's
        /// lossy scale.
        /// </summary>
        public Vector3 position => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, while Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
