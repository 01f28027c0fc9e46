// Stand-in for Unity's math types, computed for real: vectors, quaternions (System.Numerics),
// colours, Mathf and Random.
using System;
using N = System.Numerics;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public float magnitude
    {
      get { return MathF.Sqrt(x * x + y * y); }
    }

    public static float Distance(Vector2 a, Vector2 b)
    {
      return (a - b).magnitude;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

    public override string ToString()
    {
      return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")";
    }
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }

    public float magnitude
    {
      get { return MathF.Sqrt(x * x + y * y + z * z); }
    }

    public Vector3 normalized
    {
      get { return magnitude > 1e-5f ? this / magnitude : zero; }
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
      return (a - b).magnitude;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

    public override string ToString()
    {
      return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")";
    }
  }

  public struct Quaternion
  {
    /// <summary>
    /// Wraps a System.Numerics quaternion; Unity's Quaternion exposes x, y, z and w fields, which
    /// this one does not.
    /// </summary>
    N.Quaternion q;

    public static Quaternion identity { get { return new Quaternion { q = N.Quaternion.Identity }; } }

    /// <summary>Rotates around Z, then X, then Y, as Unity does: System.Numerics' yaw-pitch-roll order.</summary>
    public static Quaternion Euler(Vector3 euler)
    {
      const float rad = MathF.PI / 180;
      return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad) };
    }

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
      N.Vector3 a = N.Vector3.Normalize(new N.Vector3(fromDirection.x, fromDirection.y, fromDirection.z));
      N.Vector3 b = N.Vector3.Normalize(new N.Vector3(toDirection.x, toDirection.y, toDirection.z));
      float dot = N.Vector3.Dot(a, b);
      if (dot < -0.99999f)
      {
        N.Vector3 axis = N.Vector3.Cross(N.Vector3.UnitX, a);
        if (axis.Length() < 1e-5f)
        {
          axis = N.Vector3.Cross(N.Vector3.UnitY, a);
        }
        return new Quaternion { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), MathF.PI) };
      }
      N.Vector3 c = N.Vector3.Cross(a, b);
      return new Quaternion { q = N.Quaternion.Normalize(new N.Quaternion(c, 1 + dot)) };
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
      N.Vector3 v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
      return new Vector3(v.X, v.Y, v.Z);
    }
  }

  public static class Mathf
  {
    public static float Clamp01(float value)
    {
      return Math.Clamp(value, 0f, 1f);
    }
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();

    /// <summary>max is exclusive, as in Unity's int overload.</summary>
    public static int Range(int min, int max)
    {
      return random.Next(min, max);
    }
  }

  public struct Color
  {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color white { get { return new Color(1, 1, 1, 1); } }

    public static implicit operator Color(Color32 c)
    {
      return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public override string ToString()
    {
      return "RGBA(" + r.ToString("0.000") + ", " + g.ToString("0.000") + ", " + b.ToString("0.000") + ", " + a.ToString("0.000") + ")";
    }
  }

  public struct Color32
  {
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }
}
