// The scene builder of the host program: makes each scene that the scripts load, as Unity would
// from the scene files. Each public field is wired as the inspector would: a controller type to the
// scene's controller of that type, a GameObject or component to the object of the field's name
// (made on first use, with that component), an asset (clip, material, sprite, texture) to a blank
// one; the few other links and inspector values are set by hand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
  public static GameObject ball, hole;
  /// <summary>This app's own identifier, the last part of its store id, which the intro drops from the promo list.</summary>
  public static readonly string appIdentifier = Ids.RATE_STORE_LINK.Substring(Ids.RATE_STORE_LINK.LastIndexOf('.') + 1);
  static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

  public static GameObject Obj(string name)
  {
    if (!named.TryGetValue(name, out GameObject o))
    {
      named[name] = o = new GameObject(name);
    }
    return o;
  }

  static T Add<T>(string name) where T : Component
  {
    return (T)Add(typeof(T), name);
  }

  static Component Add(Type type, string name)
  {
    return Obj(name).GetComponent(type) ?? Obj(name).AddComponent(type);
  }

  public static void Build(string scene)
  {
    named.Clear();
    ball = hole = null;
    Camera camera = Add<Camera>("Main Camera");
    camera.gameObject.tag = "MainCamera";
    camera.transform.position = new Vector3(0, 0, -10);
    string[] hidden;
    switch (scene)
    {
      case "Intro":
        hidden = Intro();
        break;
      case "Start":
        Add<StartGController>("StartGController").StarsNeededToUnlockPack2 = 295;
        hidden = new[] { "btn2PackPlay", "youNeedStars295Panel", "soundOffImg", "panelQuit", "btnEndlessPlayObj" };
        break;
      case "LevelManager":
        Add<LevelManager>("LevelManager").levelTexts = Enumerable.Range(1, 100).Select(i => Add<Text>("level" + i)).ToArray();
        hidden = new string[0];
        break;
      case "MainScene":
        hidden = MainScene();
        break;
      case "Pack1Completed":
      case "Pack2Completed":
        Add<PackCompletedController>("PackCompletedController");
        hidden = new string[0];
        break;
      default:
        Debug.Log("no scene " + scene);
        return;
    }
    foreach (MonoBehaviour b in Engine.Behaviours())
    {
      Wire(b);
    }
    foreach (string name in hidden)
    {
      Obj(name).SetActive(false);
    }
  }

  static void Wire(MonoBehaviour b)
  {
    foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
    {
      Type t = f.FieldType;
      if (f.GetValue(b) != null || !typeof(Object).IsAssignableFrom(t))
      {
        continue;
      }
      if (typeof(MonoBehaviour).IsAssignableFrom(t))
      {
        f.SetValue(b, Engine.Behaviours().FirstOrDefault(t.IsInstanceOfType));
      }
      else if (t == typeof(GameObject))
      {
        f.SetValue(b, Obj(f.Name));
      }
      else if (typeof(Component).IsAssignableFrom(t))
      {
        f.SetValue(b, Add(t, f.Name));
      }
      else
      {
        Object asset = t == typeof(Texture2D) ? new Texture2D(64, 64) : (Object)Activator.CreateInstance(t);
        asset.name = f.Name;
        f.SetValue(b, asset);
      }
    }
  }

  /// <summary>The first scene: the persistent managers, made before any other behaviour wakes, and the promo intro.</summary>
  static string[] Intro()
  {
    AdManager ads = Add<AdManager>("AdManager");
    ads.bannerAdUnitId = "banner-unit";
    ads.smartBannerAdUnitId = "smart-banner-unit";
    ads.interstitialAdUnitId = "interstitial-unit";
    Add<AudioSource>("SoundManager");
    Add<SoundManager>("SoundManager").clips = new[] { new AudioClip { name = "click" }, new AudioClip { name = "collect" } };
    Add<Purchaser>("Purchaser");

    Hads hads = Add<Hads>("Hads");
    hads.nextSceneName = "Start";
    hads.bundleIdentifierLastStr = appIdentifier;
    DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
    while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "promo")))
    {
      dir = dir.Parent;
    }
    string promo = "file://" + Path.Combine(dir.FullName, "stubs", "promo") + "/";
    hads.ux = promo + "list.txt";
    hads.imgPath = promo;
    hads.texs = Enumerable.Range(0, 5).Select(i => new Texture2D(64, 64)).ToArray();
    hads.radioButtons = Enumerable.Range(1, 5).Select(i => Add<Image>("radioButton" + i).gameObject).ToArray();
    hads.imgNms = Five("");
    hads.aImgURLPath = Five("");
    hads.uLinks = Five("");
    hads.pbSetActive = Five("");
    hads.pbTextSetActive = Five("");
    hads.pbTextAnim = Five("");
    hads.pbTexts = Five("");
    hads.pbOutline = Five("");
    hads.rgbCols = Five("FFFFFF");
    hads.pbTextColor = Five("000000");
    hads.pbPadding = new int[5];
    Add<Renderer>("qTex");
    Add<Image>("buttonPlayObj");
    Add<HorizontalLayoutGroup>("buttonPlayObj");
    HadsBtnEffect pulse = Add<HadsBtnEffect>("buttonPlayObj");
    pulse.speed1 = 0.2f;
    pulse.speed2 = 0.2f;
    hads.buttonPlayText = Add<Text>("buttonPlayTextObj");
    Add<Outline>("buttonPlayTextObj");
    return new[] { "buttonPlayObj", "buttonCloseObj", "radioButtonParentObj", "radioButton1", "radioButton2", "radioButton3", "radioButton4", "radioButton5", "buttonLeftObj", "buttonRightObj" };
  }

  static string[] Five(string value)
  {
    return Enumerable.Repeat(value, 5).ToArray();
  }

  static string[] MainScene()
  {
    // GameManager wakes first, so a purchased No Ads (Na) is in force before GameController shows banners.
    Add<GameManager>("GameManager");
    Add<GameController>("GameController").textActualLevelOfMaxLevel = Add<Text>("actualLevelOfMaxLevelObj");
    Add<ArrowController>("arrow");
    Add<AudioSource>("arrow");
    ball = Obj("ball");
    Add<BallController>("ball");
    Add<Rigidbody2D>("ball");
    Add<AudioSource>("ball");
    Obj("golfBallPivotPoint").transform.position = new Vector3(-5, -8, 0);
    ball.transform.position = new Vector3(-5, -8 + 0.06347f, 0);
    hole = Obj("hole");
    hole.tag = "BallInTheHole";
    hole.transform.position = new Vector3(5, -8, 0);
    Add<Collider2D>("hole");
    foreach (string border in new[] { "borderColliderLeft", "borderColliderRight", "borderColliderBottom" })
    {
      Obj(border).tag = "BorderBoxCollider";
      Add<Collider2D>(border);
    }
    BirdMoveRight bird = Add<BirdMoveRight>("birdFlying");
    bird.speed = 3;
    bird.borderColliderRightObject = Obj("borderColliderRight");
    Add<RainController>("rain");
    foreach (string name in new[] { "showBallPositionSquare", "arrowBody", "arrowTriangle", "arrowBottomLine" })
    {
      Add<Renderer>(name);
    }
    string[] courses = Enumerable.Range(1, 200).Select(i => "course" + i).ToArray();
    Add<PlatformController>("PlatformController").platforms = courses.Select(Obj).ToArray();
    return courses.Concat(new[] { "birdFlying", "lvl27Water", "lvl111Water", "rain", "snow", "moonObj", "starFlickerEffect", "starsBottom", "starsTopAreaHide", "starsGradient",
      "infinityObj", "buttonHomeObj", "star1Obj", "star2Obj", "star3Obj", "bestStarsObj", "bestStar1Obj", "bestStar2Obj", "bestStar3Obj",
      "levelCompleteObj", "pauseMenuPanel", "soundOffImg", "pCollider" }).ToArray();
  }
}
