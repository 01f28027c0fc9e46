// Stand-in for the Unity engine's services that the scripts call: camera, input, screen,
// application, saved prefs, logging, the physics and audio components (state only: no simulation,
// no sound), textures (real PNGs), WWW (real reads), the UI components and Analytics (logged).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
  public static class Debug
  {
    public static void Log(object message)
    {
      Console.WriteLine(message);
    }
  }

  /// <summary>An orthographic camera; Camera.main is the active one tagged "MainCamera".</summary>
  public class Camera : Behaviour
  {
    public float orthographicSize = 5, nearClipPlane = 0.3f;
    public Color backgroundColor;

    public static Camera main
    {
      // Checks only the object's own active flag, where Unity takes an enabled Camera in an active
      // hierarchy.
      get { return Engine.objects.Where(o => o.activeSelf && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(); }
    }

    float HalfWidth
    {
      get { return orthographicSize * Screen.width / Screen.height; }
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      Vector3 c = transform.position;
      return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * HalfWidth, c.y + (position.y / Screen.height * 2 - 1) * orthographicSize, c.z + position.z);
    }

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
      Vector3 c = transform.position;
      return new Vector3((position.x - c.x) / HalfWidth / 2 + 0.5f, (position.y - c.y) / orthographicSize / 2 + 0.5f, position.z - c.z);
    }
  }

  public enum KeyCode
  {
    None = 0,
    Escape = 27,
  }

  /// <summary>The host sets the button, the pointer and the keys held for the next frame.</summary>
  public static class Input
  {
    public static Vector3 mousePosition;
    public static bool mouseButton;
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    static bool mouseButtonBefore;
    static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

    /// <summary>
    /// The button number is ignored, so one flag stands for every button, where Unity tells buttons
    /// 0, 1 and 2 apart.
    /// </summary>
    public static bool GetMouseButton(int button) { return mouseButton; }
    public static bool GetMouseButtonDown(int button) { return mouseButton && !mouseButtonBefore; }
    public static bool GetMouseButtonUp(int button) { return !mouseButton && mouseButtonBefore; }
    public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }

    internal static void EndFrame()
    {
      mouseButtonBefore = mouseButton;
      keysBefore.Clear();
      keysBefore.UnionWith(keys);
    }
  }

  public static class Screen
  {
    /// <summary>
    /// A fixed portrait size that the host can set, where Unity reports the real display.
    /// </summary>
    public static int width = 1080, height = 1920;
  }

  public enum RuntimePlatform
  {
    LinuxPlayer,
    Android,
  }

  public static class Application
  {
    public static RuntimePlatform platform;
    public static int targetFrameRate = -1;
    public static event Action quitting;

    public static string persistentDataPath
    {
      get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "minigolf-data")).FullName; }
    }

    /// <summary>
    /// Only logs the address, where Unity opens it.
    /// </summary>
    public static void OpenURL(string url)
    {
      Debug.Log("open URL " + url);
    }

    /// <summary>
    /// Raises quitting at once and keeps running, where a built Unity player shuts down.
    /// </summary>
    public static void Quit()
    {
      Debug.Log("application quit");
      quitting?.Invoke();
    }
  }

  /// <summary>The saved key-value store, kept in memory.</summary>
  public static class PlayerPrefs
  {
    public static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

    public static bool HasKey(string key) { return values.ContainsKey(key); }
    public static void SetInt(string key, int value) { values[key] = value; }
    public static void SetString(string key, string value) { values[key] = value; }
    public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
    public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
  }

  public enum ForceMode2D
  {
    Force,
    Impulse,
  }

  /// <summary>Body state only; the host reports collisions and triggers as messages.</summary>
  public class Rigidbody2D : Component
  {
    public Vector2 velocity;
    public float angularVelocity, gravityScale = 1, mass = 1;

    public void AddForce(Vector2 force, ForceMode2D mode)
    {
      // Velocity changes at once, where Unity applies forces at the next physics step.
      velocity = velocity + force * (mode == ForceMode2D.Impulse ? 1 / mass : Time.deltaTime / mass);
    }
  }

  public class Collider2D : Behaviour
  {
  }

  public class Collision2D
  {
  }

  public class AudioClip : Object
  {
  }

  public static class AudioListener
  {
    public static float volume = 1;
  }

  /// <summary>Logs what it plays and keeps the clip last played.</summary>
  public class AudioSource : Behaviour
  {
    public float volume = 1, pitch = 1;
    public int priority = 128;
    public AudioClip lastPlayed;

    public void PlayOneShot(AudioClip clip, float volumeScale = 1)
    {
      lastPlayed = clip;
      Debug.Log("sound " + clip + " (volume " + volume * volumeScale * AudioListener.volume + ", pitch " + pitch + ")");
    }
  }

  public class Sprite : Object
  {
  }

  public class Material : Object
  {
    public Color color = Color.white;
    public Texture2D mainTexture;
  }

  public class Renderer : Component
  {
    public Material material = new Material();
  }

  public class SpriteRenderer : Renderer
  {
    public Color color = Color.white;
  }

  public class CanvasGroup : Component
  {
    public float alpha = 1;
    public bool interactable = true;
  }

  /// <summary>Keeps its pixels as RGBA bytes; a new one is blank.</summary>
  public class Texture2D : Object
  {
    public readonly int width, height;
    internal byte[] pixels;

    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
      pixels = new byte[width * height * 4];
    }

    public byte[] EncodeToPNG()
    {
      MemoryStream png = new MemoryStream();
      new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
      return png.ToArray();
    }
  }

  /// <summary>Reads file:// and http:// addresses for real; error is set when that fails.</summary>
  public class WWW
  {
    static readonly HttpClient http = new HttpClient();
    public readonly string error, text = "";
    readonly byte[] bytes;

    public WWW(string url)
    {
      try
      {
        // Blocks in the constructor until the read ends, where Unity's WWW loads in the
        // background.
        bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : http.GetByteArrayAsync(url).Result;
        text = Encoding.UTF8.GetString(bytes);
      }
      catch (Exception e)
      {
        error = (e.InnerException ?? e).Message;
      }
      Debug.Log("load " + url + (error == null ? "" : ": " + error));
    }

    public Texture2D texture
    {
      get
      {
        ImageResult image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
        return new Texture2D(image.Width, image.Height) { pixels = image.Data };
      }
    }
  }
}

namespace UnityEngine.UI
{
  public class Text : Behaviour
  {
    public string text = "";
    public Color color = Color.white;
  }

  public class Image : Behaviour
  {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class Outline : Behaviour
  {
  }

  public class RectOffset
  {
    public int left, right;
  }

  public class HorizontalLayoutGroup : Behaviour
  {
    public RectOffset padding = new RectOffset();
  }
}

namespace UnityEngine.Analytics
{
  public static class Analytics
  {
    public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
    {
      Debug.Log("analytics " + customEventName + " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
    }
  }
}
