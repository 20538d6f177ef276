// Stand-in of the Unity engine for running the game's scripts: vectors, rotations, numbers.
using System;
namespace UnityEngine;

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	internal static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
	public void Normalize() { this = normalized; }
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Reflect(Vector3 v, Vector3 n) => v - n * (2 * (v.x * n.x + v.y * n.y + v.z * n.z));
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Vector2 {
	public float x, y;
	public static Vector2 operator +(Vector2 a, Vector2 b) { a.x += b.x; a.y += b.y; return a; }
	public static Vector2 operator -(Vector2 a, Vector2 b) { a.x -= b.x; a.y -= b.y; return a; }
	public static Vector2 operator *(Vector2 a, float f) { a.x *= f; a.y *= f; return a; }
	public float magnitude => MathF.Sqrt(x * x + y * y);
	public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : this * 0;
	public void Normalize() { this = normalized; }
}

public struct Quaternion {
	internal float x, y, z, w;
	internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	internal Quaternion inverse => new Quaternion(-x, -y, -z, w);
	public static Quaternion AngleAxis(float deg, Vector3 axis) {
		axis.Normalize();
		float h = deg * MathF.PI / 360, s = MathF.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
	}
	// +z turned to f, Vector3.up kept up: a yaw about y after a pitch about x
	public static Quaternion LookRotation(Vector3 f) => AngleAxis(MathF.Atan2(f.x, f.z) * 180 / MathF.PI, Vector3.up)
		* AngleAxis(-MathF.Atan2(f.y, MathF.Sqrt(f.x * f.x + f.z * f.z)) * 180 / MathF.PI, new Vector3(1, 0, 0));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		var u = new Vector3(q.x, q.y, q.z);
		var t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
}

/// <summary>
/// Only four of the sixteen entries exist, unlike Unity's Matrix4x4.
/// </summary>
public struct Matrix4x4 {
	public float m00, m02, m20, m22;
}

public static class Mathf {
	public static float Sqrt(float f) => MathF.Sqrt(f);
	public static float Sin(float f) => MathF.Sin(f);
}

public static class Random {
	static System.Random r = new System.Random();
	public static int Range(int min, int max) => r.Next(min, max);
	/// <summary>
	/// NextDouble never reaches 1, so max is never returned, while Unity's float Range can return
	/// max.
	/// </summary>
	public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
}
