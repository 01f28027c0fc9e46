/*
 * Checks the intro that boot starts and the start menu through host commands, reading the console
 * log the stubs write to. Opened URLs, played sounds, quits, failed purchases and Android intents
 * all show up there. Each test starts in the intro, so most first load Start. Saved state is set
 * through PlayerPrefs before a load to reach locked or bought states.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The intro and the start menu.</summary>
public class MenuTests : GameTest
{
  [Fact]
  public void PromoIntroShowsItsItemsWrapsAndGoesOnThroughPlay()
  {
    Assert.Contains("load file://", Log);
    Assert.Equal("PLAY", Text("buttonPlayTextObj"));
    Assert.Equal(new Color32(0x2E, 0x8B, 0x57, 255), Obj("buttonPlayObj").GetComponent<Image>().color);
    Assert.True(Shown("buttonLeftObj") && Shown("radioButton2") && !Shown("radioButton3"));
    Run("tap ButtonLeft");
    Assert.Equal("GET IT", Text("buttonPlayTextObj"));
    // Two more taps on right, then OpenURL, log the promoted app's store address and carry on to
    // Start.
    Run("tap ButtonRight", "tap ButtonRight", "tap ButtonOpenURL");
    Assert.Contains("open URL market://details?id=com.example.puzzlepartner", Log);
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void PromoIntroCloseGoesOnAndBackQuits()
  {
    // Back in the intro quits, which the stub only logs, so the intro stays and Close can still go
    // on to Start.
    Run("key Escape");
    Assert.Contains("application quit", Log);
    Run("tap ButtonClose");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void StartMenuSeedsProgressAndShowsWhatIsUnlocked()
  {
    Load("Start");
    // Start seeds the first level of each pack as '0' and the rest as '-'. With prefs 3321 the
    // stars add up to 3 + 3 + 2 + 1 = 9, and the NAs and FacebookLikedForEndless flags hide the
    // no-ads and Facebook buttons and show endless play.
    Assert.Equal("0" + new string('-', 99) + "0" + new string('-', 99), PlayerPrefs.GetString("LvlsPrefs"));
    Assert.Equal("0", Text("actualStars"));
    Assert.True(Shown("btnNoAdsObj") && Shown("btnEndlessFacebookObj") && !Shown("btn2PackPlay") && !Shown("btnEndlessPlayObj"));
    PlayerPrefs.SetString("LvlsPrefs", Prefs("3321"));
    PlayerPrefs.SetString("NAs", "yes");
    PlayerPrefs.SetString("FacebookLikedForEndless", "yes");
    Load("Start");
    Assert.Equal("9", Text("actualStars"));
    Assert.True(!Shown("btnNoAdsObj") && !Shown("btnEndlessFacebookObj") && Shown("btnEndlessPlayObj"));
  }

  [Fact]
  public void PlayPacksOpenLevelSelectOrTellThatStarsAreNeeded()
  {
    Load("Start");
    // Pack 2 is locked at 0 stars and shows its panel, which OK hides. Pack 1 opens level select
    // with the range ending at 100.
    Run("tap ButtonPlayPack2");
    Assert.True(Shown("youNeedStars295Panel"));
    Run("tap ButtonOkYouNeedStars295Panel");
    Assert.False(Shown("youNeedStars295Panel"));
    Run("tap ButtonPlayPack1");
    Assert.Equal("LevelManager", Engine.scene);
    Assert.Equal(100, PlayerPrefs.GetInt("LvlEndNumber"));
  }

  [Fact]
  public void SoundSwitchesOffAndOnInBothMenusAndStaysSaved()
  {
    Load("Start");
    // Turning sound off mutes the listener and saves Off, and no click is logged. Turned back on
    // in a level, the click logs at volume 0.55 with the listener at 1.
    Run("tap ButtonSound", "tap ButtonPlayPack1");
    Assert.True(AudioListener.volume == 0 && !SoundManager.instance.soundOn && PlayerPrefs.GetString("SoundOnOff") == "Off");
    Assert.DoesNotContain("sound click", Log);
    Level(0);
    Assert.True(Shown("soundOffImg") && !Shown("soundOnImg"));
    Run("tap ButtonSound");
    Assert.True(AudioListener.volume == 1 && SoundManager.instance.soundOn && Shown("soundOnImg"));
    Assert.Contains("sound click (volume 0.55, pitch 1)", Log);
  }

  [Fact]
  public void LinksOpenTheirAddresses()
  {
    Load("Start");
    Run("tap ButtonRate", "tap ButtonFacebook", "tap ButtonMore", "tap ButtonYoutubeSubscribe", "tap ButtonIxmelixWebsite");
    foreach (string url in new[] { Ids.RATE_STORE_LINK, Ids.FACEBOOK_LINK, Ids.MORE_GAMES_LINK, Ids.YOUTUBE_SUBSCRIBE_LINK, Ids.IXMELIX_WEBSITE_LINK })
    {
      Assert.Contains("open URL " + url, Log);
    }
  }

  [Fact]
  public void ShareWritesThePngAndSendsTheIntentInEachScene()
  {
    // Each scene's share writes a fresh PNG, deleted first so the signature check sees the new
    // file, and logs one chooser intent, three in all.
    string png = Application.persistentDataPath + "/Screenshot.png";
    Level(0);
    foreach (string scene in new[] { "MainScene", "Pack1Completed", "Start" })
    {
      File.Delete(png);
      Load(scene);
      Run("tap ButtonShare");
      Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
    }
    Assert.Equal(3, Count(Log, "android com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser"));
  }

  [Fact]
  public void BuyingIsAnsweredUnpaidAndUnlocksNothing()
  {
    Load("Start");
    // The stub store declines every purchase. No-ads fails once in the menu and once in the pause
    // menu, pack 2 fails once, and no unlock flag is saved.
    Run("tap ButtonBuyNoAds", "tap ButtonBuyLevelsPack2");
    Level(0);
    Run("tap ButtonBuyNoAds");
    Assert.Equal(2, Count(Log, "purchase of " + Purchaser.ProductNoAds + " failed"));
    Assert.Contains("purchase of " + Purchaser.ProductLevelsPack2 + " failed", Log);
    Assert.False(PlayerPrefs.HasKey("NAs") || PlayerPrefs.HasKey("Pack2Bought"));
    Assert.True(Shown("btnNoAdsObjPauseMenu"));
  }

  [Fact]
  public void EndlessModeUnlocksByLeavingForFacebookAndPlaysRandomCourses()
  {
    Load("Start");
    // Endless play is locked at first, so the tap opens the Facebook link. Leaving and coming back
    // (pause, resume) unlocks it.
    Run("tap ButtonEndlessPlay", "pause", "resume");
    Assert.Contains("open URL " + Ids.FACEBOOK_LINK, Log);
    Assert.True(Shown("btnEndlessPlayObj"));
    Run("tap ButtonEndlessPlay");
    // Endless play hides the level counter and shows one course. After a hole it reloads MainScene
    // without changing LvlsPrefs, and back leads home.
    Assert.True(Shown("infinityObj") && Shown("buttonHomeObj") && !Shown("actualLevelOfMaxLevelObj"));
    Assert.Single(Engine.objects, o => o.name.StartsWith("course") && o.activeSelf);
    string prefs = PlayerPrefs.GetString("LvlsPrefs");
    Run(Capped, "hole", "wait 4");
    Assert.Equal(2, Count(Log, "scene MainScene"));
    Assert.Equal(prefs, PlayerPrefs.GetString("LvlsPrefs"));
    Run("key Escape");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void BackOnTheMenuAsksBeforeQuitting()
  {
    Load("Start");
    // Back on the menu opens the quit panel; No closes it and Yes quits.
    Run("key Escape");
    Assert.True(Shown("panelQuit"));
    Run("tap ButtonQuitNo");
    Assert.False(Shown("panelQuit"));
    Run("tap ButtonQuitYes");
    Assert.Contains("application quit", Log);
  }
}
