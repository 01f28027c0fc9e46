using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh app through the host: a clean engine and PlayerPrefs, the intro with
/// the persistent managers, and the host's scene builder; it acts through the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
  protected readonly StringWriter log = new StringWriter();
  protected const string Capped = "drag 540 600 540 300";

  protected GameTest()
  {
    Console.SetOut(log);
    // GameController's statics live as long as the app: a new app starts them anew.
    foreach ((string field, object value) in new (string, object)[] { ("firstStart", true), ("adReq", 0), ("bannerSwitch", true) })
    {
      typeof(GameController).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }
    Host.Boot();
  }

  /// <summary>No script may have thrown, as Unity would only have logged it.</summary>
  public void Dispose()
  {
    Assert.DoesNotContain("exception in", Log);
  }

  protected string Log
  {
    get { return log.ToString(); }
  }

  protected static void Run(params string[] commands)
  {
    foreach (string command in commands)
    {
      Host.Run(command);
    }
  }

  protected static void Load(string scene)
  {
    SceneManager.LoadScene(scene);
    Host.Wait(0.2f);
  }

  /// <summary>Plays a level as level select starts it; every level open unless prefs say otherwise.</summary>
  protected static void Level(int posLvl, string prefs = null)
  {
    PlayerPrefs.SetString("LvlsPrefs", prefs ?? new string('0', 200));
    PlayerPrefs.SetInt("LvlStartNumber", posLvl < 100 ? 0 : 100);
    PlayerPrefs.SetInt("LvlEndNumber", posLvl < 100 ? 100 : 200);
    PlayerPrefs.SetInt("posLvl", posLvl);
    Load("MainScene");
  }

  /// <summary>200 levels of fill, with the given chars from index 0 on.</summary>
  protected static string Prefs(string start, char fill = '-')
  {
    return start + new string(fill, 200 - start.Length);
  }

  protected static GameObject Obj(string name)
  {
    return Engine.objects.First(o => o.name == name);
  }

  protected static bool Shown(string name)
  {
    return Engine.objects.Any(o => o.name == name && o.activeSelf);
  }

  protected static string Text(string name)
  {
    return Obj(name).GetComponent<Text>().text;
  }

  protected static T Get<T>()
  {
    return Engine.Behaviours().OfType<T>().First();
  }

  protected static Vector2 Velocity
  {
    get { return Scenes.ball.GetComponent<Rigidbody2D>().velocity; }
  }

  protected static int Count(string text, string part)
  {
    return text.Split(part).Length - 1;
  }
}
