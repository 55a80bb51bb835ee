// Stand-in for the Unity engine: vectors, rotations and numbers, done by System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y) {
		this.x = x;
		this.y = y;
	}
}

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}
	public Vector3(float x, float y) : this(x, y, 0) {
	}

	public static Vector3 zero => default;
	public static Vector3 up => new Vector3(0, 1, 0);

	public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
	public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
	public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
	public static Vector3 operator *(Vector3 v, float f) => N.Vector3.Multiply(v, f);

	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion {
	public float x, y, z, w;

	public static Quaternion identity => N.Quaternion.Identity;

	public static implicit operator N.Quaternion(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
	public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
	public static Vector3 operator *(Quaternion rotation, Vector3 v) => N.Vector3.Transform(v, rotation);
	// As in Unity, b turns first.
	public static Quaternion operator *(Quaternion a, Quaternion b) => N.Quaternion.Multiply(a, b);

	// Yaw and pitch alone, so that the result keeps its up in the plane of Vector3.up.
	public static Quaternion LookRotation(Vector3 forward) => N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), 0);
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => N.Quaternion.Slerp(a, b, Math.Clamp(t, 0, 1));

	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
}

public struct Ray {
	public Vector3 origin, direction;

	public Ray(Vector3 origin, Vector3 direction) {
		this.origin = origin;
		this.direction = N.Vector3.Normalize(direction);
	}
}

public static class Mathf {
	public static float Abs(float f) => MathF.Abs(f);
}

public static class Random {
	/// <summary>
	/// The result stays below max here, because NextSingle never returns 1; Unity's float Range can
	/// return max.
	/// </summary>
	public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);

	public static Vector3 insideUnitSphere {
		get {
			while (true) {
				var v = new N.Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1));
				if (v.LengthSquared() <= 1) {
					return v;
				}
			}
		}
	}
}
