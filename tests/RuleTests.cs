/*
 * Xunit facts that drive the game through the GameTest helpers. Each test seeds PlayerPrefs or
 * engine state, loads a scene or level, runs scripted steps such as taps, drags and waits, then
 * checks the saved progress string, shown objects, texts, ball velocity or the shared Log. Log
 * counts build up within a test, so later assertions include the lines from earlier steps. Intro
 * resets the engine and hooks the scene builder so that the intro component reads a temporary
 * promo list file before its links and buttons are checked.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the game rests on.</summary>
public class RuleTests : GameTest
{
  /// <summary>
  /// Kept static so the no-ads test can pass the same non-consumable purchase event to
  /// ProcessPurchase.
  /// </summary>
  static readonly PurchaseEventArgs NoAds = new PurchaseEventArgs(new Product(Purchaser.ProductNoAds, ProductType.NonConsumable));

  [Fact]
  public void StarsGoByStrokesAndOnlyABetterRunIsSaved()
  {
    // Each tuple is capped shots before holing, the saved star character and the expected one. For
    // example, (3, '2', '2') earns one star, which is worse than the saved two, so the two stays.
    foreach ((int shots, char saved, char expected) in new[] { (0, '0', '1'), (1, '0', '3'), (2, '0', '2'), (3, '0', '1'), (3, '2', '2') })
    {
      // Seeds level 0 with the saved character and level 1 with '0'.
      Level(0, Prefs(saved + "0"));
      for (int i = 0; i < shots; i++)
      {
        Run(Capped, "rest");
      }
      Run("hole");
      // Character 0 of the progress string holds level 0's stars.
      Assert.Equal(expected, PlayerPrefs.GetString("LvlsPrefs")[0]);
    }
  }

  [Fact]
  public void HolingUnlocksALockedNextLevelOnlyAndAPacksLastLevelWhistles()
  {
    Level(0, Prefs("02"));
    Run(Capped, "hole");
    // Level 0 gets 3, and level 1 keeps its 2 because it was not locked.
    Assert.Equal(Prefs("32"), PlayerPrefs.GetString("LvlsPrefs"));
    Level(99, Prefs(new string('0', 100)));
    Run(Capped, "hole", "wait 1");
    // Level 99 gets 3, but entry 100, the first level of the next pack, stays '0'.
    Assert.Equal(Prefs(new string('0', 99) + "30"), PlayerPrefs.GetString("LvlsPrefs"));
    Assert.Equal("whistle", Scenes.ball.GetComponent<AudioSource>().lastPlayed.name);
    Level(199);
    Run(Capped, "hole");
    // Without a seed, the string comes out as 199 zeros and a 3, with no Prefs wrapping.
    Assert.Equal(new string('0', 199) + "3", PlayerPrefs.GetString("LvlsPrefs"));
  }

  [Fact]
  public void Pack2OpensAtEnoughStarsOrByPurchase()
  {
    PlayerPrefs.SetString("LvlsPrefs", Prefs(new string('3', 98)));
    Load("Start");
    Run("tap ButtonPlayPack2");
    // Ninety-eight three-star levels make 294, one short of the 295 the panel asks for.
    Assert.True(Text("actualStars") == "294" && !Shown("btn2PackPlay") && Shown("youNeedStars295Panel"));
    // One more one-star level reaches exactly 295.
    PlayerPrefs.SetString("LvlsPrefs", Prefs(new string('3', 98) + "1"));
    Load("Start");
    Assert.True(Shown("btn2PackPlay") && !Shown("btn2PackUnlock"));
    PlayerPrefs.SetString("LvlsPrefs", Prefs("0"));
    // The purchase opens pack 2 even though the stars were reset to a single '0'.
    Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(Purchaser.ProductLevelsPack2, ProductType.NonConsumable)));
    Load("Start");
    Run("tap ButtonPlayPack2");
    Assert.Equal("LevelManager", Engine.scene);
    Assert.Equal(100, PlayerPrefs.GetInt("LvlStartNumber"));
  }

  [Fact]
  public void InterstitialsComeOnAllowedLevelsOnceTheirTimeHasPassedAndNotAfterAPause()
  {
    // With no cooldown, only the level rules and the pause decide whether an ad shows.
    AdManager.Instance.secondsBetweenInterstitials = 0;
    // None of these levels logs an interstitial, as the assertion after the pause case confirms.
    foreach (int posLvl in new[] { 0, 95, 100, 195 })
    {
      Level(posLvl);
      Run(Capped, "hole", "wait 1");
    }
    Level(5);
    // Pausing and resuming before the wait suppresses the ad.
    Run(Capped, "hole", "tap ButtonPause", "tap ButtonPlay", "wait 1");
    Assert.DoesNotContain("ad shown: interstitial", Log);
    Level(5);
    Run(Capped, "hole", "wait 1");
    Assert.Equal(1, Count(Log, "ad shown: interstitial"));
    // A 30-second cooldown blocks the next one, so the count stays at 1.
    AdManager.Instance.secondsBetweenInterstitials = 30;
    Level(6);
    Run(Capped, "hole", "wait 1");
    Assert.Equal(1, Count(Log, "ad shown: interstitial"));
    AdManager.Instance.secondsBetweenInterstitials = 0;
    // Endless mode with no cooldown adds a second interstitial.
    PlayerPrefs.SetInt("EndlessMode", 1);
    Load("MainScene");
    Run(Capped, "hole", "wait 1");
    Assert.Equal(2, Count(Log, "ad shown: interstitial"));
  }

  [Fact]
  public void BannersAreRequestedAnewOnEveryTwelfthLevelThatShowsThem()
  {
    Level(1);
    for (int i = 0; i < 10; i++)
    {
      Run("tap ButtonNextLevel");
    }
    // Ten taps from level 1 reach level 11 with a single banner load.
    Assert.Equal(1, Count(Log, "ad loaded: banner banner-unit"));
    // The eleventh tap reaches level 12 and requests a new banner.
    Run("tap ButtonNextLevel");
    Assert.Equal(2, Count(Log, "ad loaded: banner banner-unit"));
    Assert.Equal(2, Count(Log, "ad loaded: smart banner"));
  }

  [Fact]
  public void NoAdsStopsEveryShowAndRequest()
  {
    Level(1);
    AdManager.Instance.secondsBetweenInterstitials = 0;
    Purchaser.Instance.ProcessPurchase(NoAds);
    // Marks the log length so that only entries after the purchase are searched.
    int before = Log.Length;
    Run(Capped, "hole", "wait 1");
    AdManager.Instance.RequestBanner();
    AdManager.Instance.ShowBanner();
    AdManager.Instance.ShowSmartBanner();
    Assert.DoesNotContain("ad shown", Log.Substring(before));
    Assert.DoesNotContain("ad loaded", Log.Substring(before));
    Assert.True(PlayerPrefs.HasKey("NAs"));
  }

  [Fact]
  public void ShotGrowsWithTheSquareOfAnUncappedDragAndAShortDragIsNoShot()
  {
    Level(0);
    // A 40-pixel vertical drag leaves the ball still.
    Run("wait 1", "drag 540 600 540 560");
    Assert.Equal(new Vector2(0, 0), Velocity);
    Run("drag 540 600 " + (540 + 1080 / 16.7f * 3).ToString(CultureInfo.InvariantCulture) + " 600");
    // Expected x is -(1.5·4·1.5/1.6) = -5.625, opposite to the rightward drag.
    Assert.Equal(-1.5f * 4 * 1.5f / 1.6f, Velocity.x, 3);
    Assert.Equal(0, Velocity.y, 3);
  }

  [Fact]
  public void LevelSelectOfPack2ShowsAndStartsItsOwnLevels()
  {
    // The string has 100 three-star entries, then '-' for level 101 and '2' for level 102.
    PlayerPrefs.SetString("LvlsPrefs", Prefs(new string('3', 100) + "-2"));
    PlayerPrefs.SetInt("LvlStartNumber", 100);
    PlayerPrefs.SetInt("LvlEndNumber", 200);
    Load("LevelManager");
    Assert.True(Text("level1") == "101 -" && Text("level2") == "102 2 stars" && Text("level100") == "200 -");
    // Level 101 is shown as '-', so tapping it stays on LevelManager.
    Run("tap ButtonLevel 1");
    Assert.Equal("LevelManager", Engine.scene);
    Run("tap ButtonLevel 2");
    Assert.Equal("102/200", Text("actualLevelOfMaxLevelObj"));
  }

  /// <summary>Starts the app anew with the intro reading this promo list.</summary>
  static Hads Intro(string list)
  {
    // When list is null, no file is written, so the intro reads a missing file.
    string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    if (list != null)
    {
      File.WriteAllText(file, list);
    }
    Hads hads = null;
    Engine.Reset();
    // After Intro is built, the builder grabs its Hads component and points ux at the file URL.
    SceneManager.builder = scene =>
    {
      Scenes.Build(scene);
      if (scene == "Intro")
      {
        hads = Get<Hads>();
        hads.ux = "file://" + file;
      }
    };
    SceneManager.LoadScene("Intro");
    Host.Wait(0.2f);
    return hads;
  }

  [Fact]
  public void PromoListShowsOneGroupOnly()
  {
    // Rows tagged a and b form two groups, and only one group's links survive, with empty entries
    // filtered out.
    string[] links = Intro("a,,,x,,promo1.png,a1\nb,,,x,,promo1.png,b1\na,,,x,,promo2.png,a2").uLinks.Where(u => u != "").ToArray();
    Assert.True(links.SequenceEqual(new[] { "a1", "a2" }) || links.SequenceEqual(new[] { "b1" }));
    Assert.Equal(links.Length > 1, Shown("buttonRightObj"));
    // Eight fresh starts with a one-row list each show the play button.
    for (int i = 0; i < 8; i++)
    {
      Intro("g,,,x,,promo1.png,l1\n");
      Assert.True(Shown("buttonPlayObj"));
    }
  }

  [Fact]
  public void PromoListFlagsShuffleAndHideRadioButtonsAndOwnRowsAreDropped()
  {
    // The rows end in CRLF, and the last row's id is the app identifier in upper case, yet it is
    // still dropped.
    Hads hads = Intro("g,1,1,x,,promo1.png,l1\r\ng,,,x,,promo1.png,l2\r\ng,,,x,,promo1.png,l3\r\ng,,," + Scenes.appIdentifier.ToUpper() + ",,promo1.png,own");
    // The first three links are sorted before comparing because their order may vary.
    Assert.Equal(new[] { "l1", "l2", "l3" }, hads.uLinks.Take(3).OrderBy(u => u));
    Assert.True(Shown("buttonLeftObj") && !Shown("radioButtonParentObj") && !Shown("radioButton1"));
  }

  [Fact]
  public void PromoItemFieldsSetThePlayButton()
  {
    string png = Path.GetTempFileName();
    File.WriteAllBytes(png, new Texture2D(8, 8).EncodeToPNG());
    // The first row's hex fields map to colours 0A0B0C→(10,11,12) and 102030→(16,32,48), with text
    // TEXT and right padding 25; the second row loads the 8×8 PNG.
    Hads hads = Intro("g,,,x,,promo1.png,l1,,0A0B0C,,TEXT,102030,x,,25\ng,,,x,file://" + png + ",promo2.png,l2,x,,x");
    Image button = Obj("buttonPlayObj").GetComponent<Image>();
    Assert.Equal(new Color32(10, 11, 12, 255), button.color);
    Assert.Equal(new Color32(16, 32, 48, 255), hads.buttonPlayText.color);
    Assert.Equal("TEXT", hads.buttonPlayText.text);
    Assert.Equal(25, Obj("buttonPlayObj").GetComponent<HorizontalLayoutGroup>().padding.right);
    Assert.True(hads.buttonPlayText.GetComponent<Outline>().enabled && !Get<HadsBtnEffect>().enabled);
    Assert.Equal(16, hads.texs[0].width);
    Assert.Equal(8, hads.texs[1].width);
    Run("tap ButtonRight");
    // The second item's 'x' fields make the button transparent, hide its text, enable the effect
    // and check radio 2.
    Assert.True(button.color.a == 0 && !Shown("buttonPlayTextObj") && Get<HadsBtnEffect>().enabled);
    Assert.Equal(hads.radioBtnChecked, Obj("radioButton2").GetComponent<Image>().sprite);
  }

  [Fact]
  public void PromoListThatFailsOrHoldsOnlyOwnRowsGoesOn()
  {
    // No file, an empty list and a list of only own rows all move on to Start.
    foreach (string list in new[] { null, "", "g,,," + Scenes.appIdentifier + ",,promo1.png,own" })
    {
      Intro(list);
      Assert.Equal("Start", Engine.scene);
    }
  }
}
