// Stand-in for the Unity engine: time, input, prefs, random numbers, the log and the maths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class Time {
    public static float deltaTime;
    public static float timeScale = 1f;
  }

  public enum KeyCode { F11 }

  public static class Input {
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    /// <summary>
    /// Reads only the keys the host put in keysDown, which Frame clears; Unity reads the real
    /// keyboard.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
  }

  // Kept in a file in the working folder, so that they last from one run to the next.
  public static class PlayerPrefs {
    const string file = "PlayerPrefs.txt";
    static Dictionary<string, int> prefs;

    static Dictionary<string, int> Prefs => prefs ??= !File.Exists(file) ? new Dictionary<string, int>()
      : File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static int GetInt(string key) => Prefs.TryGetValue(key, out int value) ? value : 0;

    /// <summary>
    /// Writes the whole file on every SetInt, whereas Unity keeps changes in memory until Save or
    /// quitting.
    /// </summary>
    public static void SetInt(string key, int value) {
      Prefs[key] = value;
      File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() {
      prefs = null;
      File.Delete(file);
    }
  }

  // Seeded alike on every start, so that a session can be played again as it went.
  public static class Random {
    static System.Random generator = new System.Random(5);
    /// <summary>
    /// Returns values from min up to but not including max, unlike Unity's float Range, which can
    /// return max.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * (float)generator.NextDouble();
  }

  public static class Debug {
    /// <summary>
    /// Prints to standard output instead of Unity's log.
    /// </summary>
    public static void Log(object message) => Console.WriteLine(message);
  }

  public static class Mathf {
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Log(float f) => (float)Math.Log(f);
    internal static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// A zero vector gives NaN parts here, whereas Unity returns a zero vector when a vector is too
    /// short to normalize.
    /// </summary>
    public Vector3 normalized => this * (1f / magnitude);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
  }

  public struct Vector4 {
    public float x, y, z, w;
    public Vector4(float x, float y, float z) { this.x = x; this.y = y; this.z = z; w = 0f; }
    public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      Vector3 v = axis.normalized * (float)Math.Sin(angle * Math.PI / 360);
      return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(angle * Math.PI / 360));
    }

    // Unity's order: z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));

    // Turns z toward forward; the roll is kept level, which is exact for up = Vector3.up, the one up the scripts pass.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      Vector3 f = forward.normalized;
      return Euler((float)(-Math.Asin(f.y) * 180 / Math.PI), (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), 0f);
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
      Quaternion q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
      float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
      return new Vector3(r.x, r.y, r.z);
    }
  }

  // A transform's matrix: a turn and then a shift, all that a Transform makes.
  public struct Matrix4x4 {
    Vector3 shift;
    Quaternion turn;
    public Matrix4x4(Vector3 shift, Quaternion turn) { this.shift = shift; this.turn = turn; }

    public static Vector4 operator *(Matrix4x4 m, Vector4 v) {
      Vector3 r = m.turn * (Vector3)v + m.shift * v.w;
      return new Vector4(r.x, r.y, r.z) { w = v.w };
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1f, 1f, 1f);
    public static Color yellow => new Color(1f, 0.92f, 0.016f);
    public static Color cyan => new Color(0f, 1f, 1f);
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }
}
