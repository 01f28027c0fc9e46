// The host program, the start of the game: does Unity's part on the engine stand-in. It builds the
// scenes (Scenes), runs frames, plays the physics engine's part in plain form and turns the commands
// typed on standard input into button presses, touches, keys and app events. Each command but wait,
// show and quit is followed by 0.2 s of frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
  public const float FrameSeconds = 0.02f;
  // How long the ball has rested; 0 while it moves.
  static float restSeconds;

  public static void Main()
  {
    Application.quitting += () => Environment.Exit(0);
    Boot();
    Console.WriteLine("commands: tap METHOD [N], drag X1 Y1 X2 Y2, rest, hole, out, key Escape, pause, resume, wait S, show, quit");
    for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
    {
      Run(line);
    }
  }

  /// <summary>A clean engine on an Android screen of 1080 x 1920, in the intro.</summary>
  public static void Boot()
  {
    Engine.Reset();
    Screen.width = 1080;
    Screen.height = 1920;
    Application.platform = RuntimePlatform.Android;
    SceneManager.builder = scene => { restSeconds = 0; Scenes.Build(scene); };
    SceneManager.LoadScene("Intro");
    Wait(0.2f);
  }

  public static void Run(string line)
  {
    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0)
    {
      return;
    }
    try
    {
      switch (a[0])
      {
        case "tap":
          Tap(a[1], a.Skip(2).Select(int.Parse).Cast<object>().ToArray());
          break;
        case "drag":
          float[] p = a.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
          Input.mouseButton = true;
          Input.mousePosition = new Vector3(p[0], p[1], 0);
          Frame();
          Input.mousePosition = new Vector3(p[2], p[3], 0);
          Frame();
          Input.mouseButton = false;
          Frame();
          break;
        case "rest":
          Land();
          break;
        case "hole":
          Land();
          if (Scenes.hole.activeSelf)
          {
            Scenes.ball.transform.position = Scenes.hole.transform.position;
            Scenes.ball.SendMessage("OnTriggerStay2D", Scenes.hole.GetComponent<Collider2D>());
          }
          break;
        case "out":
          Scenes.ball.SendMessage("OnTriggerEnter2D", Scenes.Obj("borderColliderBottom").GetComponent<Collider2D>());
          break;
        case "key":
          Input.keys.Add(Enum.Parse<KeyCode>(a[1]));
          Frame();
          Input.keys.Clear();
          break;
        case "pause":
        case "resume":
          foreach (MonoBehaviour b in Engine.Behaviours().Where(b => b.gameObject.activeSelf))
          {
            Engine.Send(b, "OnApplicationPause", a[0] == "pause");
          }
          break;
        case "wait":
          Wait(float.Parse(a[1], CultureInfo.InvariantCulture));
          return;
        case "show":
          Show();
          return;
        default:
          Console.WriteLine("unknown command " + a[0]);
          return;
      }
      Wait(0.2f);
    }
    catch (NullReferenceException) when (Scenes.ball == null)
    {
      Console.WriteLine(a[0] + ": there is no ball in this scene");
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
    {
      Console.WriteLine("bad command: " + line);
    }
  }

  /// <summary>A button press: calls that public handler on the current scene's behaviour that has it.</summary>
  static void Tap(string method, object[] args)
  {
    foreach (MonoBehaviour b in Engine.Behaviours().Where(b => !b.gameObject.keep))
    {
      MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
      if (m != null && m.GetParameters().Length == args.Length)
      {
        Console.WriteLine("tap " + b.GetType().Name + "." + method);
        try
        {
          m.Invoke(b, args);
        }
        catch (TargetInvocationException e)
        {
          Console.WriteLine("exception in " + method + ": " + e.InnerException);
        }
        return;
      }
    }
    Console.WriteLine("no handler " + method + " in scene " + Engine.scene);
  }

  /// <summary>The ball lands (OnCollisionEnter2D) and stops.</summary>
  static void Land()
  {
    Scenes.ball.SendMessage("OnCollisionEnter2D", new Collision2D());
    Scenes.ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
  }

  public static void Wait(float seconds)
  {
    for (float t = 0; t < seconds - 0.001f; t += FrameSeconds)
    {
      Frame();
    }
  }

  /// <summary>
  /// One frame, with the physics engine's part first: a ball at rest lies on the ground
  /// (OnCollisionStay2D) until it falls asleep after 0.5 s, as Unity's bodies do; a ball that starts
  /// moving leaves it (OnCollisionExit2D) and flies on with its velocity until a command says where
  /// it ends.
  /// </summary>
  static void Frame()
  {
    if (Scenes.ball != null && Scenes.ball.activeSelf)
    {
      Vector2 velocity = Scenes.ball.GetComponent<Rigidbody2D>().velocity;
      if (velocity.magnitude == 0)
      {
        if (restSeconds < 0.5f)
        {
          Scenes.ball.SendMessage("OnCollisionStay2D", new Collision2D());
        }
        restSeconds += FrameSeconds;
      }
      else
      {
        if (restSeconds > 0)
        {
          restSeconds = 0;
          Scenes.ball.SendMessage("OnCollisionExit2D", new Collision2D());
        }
        Scenes.ball.transform.position = Scenes.ball.transform.position + (Vector3)velocity * (FrameSeconds * Time.timeScale);
      }
    }
    Engine.Frame(FrameSeconds);
  }

  static void Show()
  {
    Console.WriteLine("scene " + Engine.scene + (Time.timeScale == 0 ? ", paused" : ""));
    foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
    {
      Text text = o.GetComponent<Text>();
      Image image = o.GetComponent<Image>();
      Console.WriteLine("  " + o.name + (text != null ? ": " + text.text : "") + (image != null ? " " + image.sprite + " " + image.color : "")
        + (o == Scenes.ball ? " at " + o.transform.position : ""));
    }
    foreach (var pref in PlayerPrefs.values)
    {
      Console.WriteLine("  pref " + pref.Key + " = " + pref.Value);
    }
  }
}
