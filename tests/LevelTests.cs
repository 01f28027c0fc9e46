/*
 * Drives level select and single levels through the host's tap, drag, key and wait commands, then
 * reads back visibility, texts, ball velocity, scene names and saved prefs. Most tests start
 * through Level, which opens every level unless given prefs. Progress lives in the LvlsPrefs
 * string, one char per level, where a digit counts stars and '-' keeps the level locked. Ad and
 * purchase checks go through the AdManager and Purchaser instances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Level select and the levels.</summary>
public class LevelTests : GameTest
{
  /// <summary>
  /// The start menu seeds only the first level of each pack as open, so level 2 reads '-' and
  /// tapping it stays in level select. One capped stroke into the hole earns 3 stars and opens
  /// level 2.
  /// </summary>
  [Fact]
  public void LevelSelectShowsLocksAndStarsAndStartsOpenLevels()
  {
    Load("Start");
    Run("tap ButtonPlayPack1");
    Assert.True(Text("level1") == "1 0 stars" && Text("level2") == "2 -");
    Run("tap ButtonLevel 2");
    Assert.Equal("LevelManager", Engine.scene);
    Run("tap ButtonLevel 1");
    Assert.Equal("1/100", Text("actualLevelOfMaxLevelObj"));
    Run(Capped, "hole", "key Escape");
    Assert.True(Text("level1") == "1 3 stars" && Text("level2") == "2 0 stars");
    Run("tap ButtonGoToHomeScene");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void CourseSetUpFitsTheScreenAndShowsTheLevel()
  {
    Level(3);
    Camera camera = Camera.main;
    // A size of 16.7 * 1920 / 1080 / 2, about 14.84, gives Camera's HalfWidth as 14.84 * 1080 /
    // 1920 = 8.35, so the view spans 16.7 units across. The side borders sit 2.9 beyond that and
    // the bottom one 1.4 below the view.
    Assert.Equal(16.7f * 1920 / 1080 / 2, camera.orthographicSize, 3);
    Assert.Equal(-8.35f - 2.9f, Obj("borderColliderLeft").transform.position.x, 3);
    Assert.Equal(8.35f + 2.9f, Obj("borderColliderRight").transform.position.x, 3);
    Assert.Equal(-camera.orthographicSize - 1.4f, Obj("borderColliderBottom").transform.position.y, 3);
    // posLvl 3 shows as level 4 and activates course4 alone.
    Assert.Equal("4/100", Text("actualLevelOfMaxLevelObj"));
    Assert.True(Shown("birdFlying") && !Shown("rain"));
    Assert.Equal(new[] { "course4" }, Engine.objects.Where(o => o.name.StartsWith("course") && o.activeSelf).Select(o => o.name));
  }

  [Fact]
  public void DragAimsACappedArrowAndShootsAwayOnceUntilTheBallRests()
  {
    Level(0);
    Run(Capped);
    // The capped drag moves the pointer 300 px down. The arrow body's height scale reads 2.5, and
    // the ball leaves straight up at 1.75 * 4 * 1.75 / 1.6, about 7.66.
    Assert.Equal(2.5f, Obj("arrowBody").transform.localScale.y, 3);
    Assert.Equal(0, Velocity.x, 3);
    Assert.Equal(1.75f * 4 * 1.75f / 1.6f, Velocity.y, 3);
    Assert.Equal("ballStroke", Obj("arrow").GetComponent<AudioSource>().lastPlayed.name);
    // An upward drag while the ball still moves is ignored, so velocity stays upward. Once the
    // host reports rest, the same drag shoots the ball down.
    Run("drag 540 300 540 600");
    Assert.True(Velocity.y > 0);
    Run("rest", "drag 540 300 540 600");
    Assert.True(Velocity.y < 0);
  }

  [Fact]
  public void OutOfBoundsPutsTheBallBackAndRestartsTheStrokes()
  {
    Level(0);
    // Going out after a second stroke puts the ball at rest at y -8 + 0.06347, about -7.937, and
    // resets the strokes. The next single stroke therefore still saves 3 stars for level 1.
    Run(Capped, "rest", Capped, "out");
    Assert.Equal(new Vector2(0, 0), Velocity);
    Assert.Equal(-8 + 0.06347f, Scenes.ball.transform.position.y, 4);
    Run(Capped, "hole");
    Assert.Equal('3', PlayerPrefs.GetString("LvlsPrefs")[0]);
  }

  [Fact]
  public void HoledBallScoresAdvertisesAndRevealsTheResult()
  {
    // Level 6 already holds 3 stars and level 7 is locked. Two strokes keep the best 3 at index 5
    // and open index 6 as '0', while the result shows 2 stars beside the best 3.
    Level(5, Prefs("000003-"));
    AdManager.Instance.secondsBetweenInterstitials = 0;
    Run(Capped, "rest", Capped, "hole");
    Assert.Equal(Prefs("0000030"), PlayerPrefs.GetString("LvlsPrefs"));
    Assert.Equal("clap", Scenes.ball.GetComponent<AudioSource>().lastPlayed.name);
    // With the interstitial spacing at zero, the ad shows a second after holing. The result panel
    // appears only after 4.5 more seconds.
    Run("wait 1");
    Assert.Contains("ad shown: interstitial", Log);
    Assert.False(Shown("levelCompleteObj"));
    Run("wait 4.5");
    Assert.True(Shown("levelCompleteObj") && Shown("star2Obj") && !Shown("star3Obj"));
    Assert.True(Shown("bestStarsObj") && Shown("bestStar3Obj"));
    Assert.Equal(1, Get<BallController>().canvasGroupLevelCompleted.alpha);
    Assert.Contains("analytics LevelCompleted level_id=6", Log);
    Assert.Contains("sound collect (volume 0.8, pitch 1.125)", Log);
  }

  [Fact]
  public void NextLevelFollowsThePackOrCompletesIt()
  {
    // Next level steps posLvl within the pack. From the last level of pack 1 (99) or pack 2 (199),
    // it loads that pack's completed scene instead.
    Level(0);
    Run("tap ButtonNextLevel");
    Assert.Equal("2/100", Text("actualLevelOfMaxLevelObj"));
    Level(99);
    Run("tap ButtonNextLevel");
    Assert.Equal("Pack1Completed", Engine.scene);
    Level(199);
    Run("tap ButtonNextLevel");
    Assert.Equal("Pack2Completed", Engine.scene);
  }

  [Fact]
  public void PauseMenuStopsTimeAndAimingAndLeads()
  {
    Level(0);
    // While paused, timeScale is 0 and a drag shoots nothing. Play resumes both, Restart brings
    // the ball back to rest, and with NAs set to yes the pause menu hides its no-ads button.
    Run("tap ButtonPause", Capped);
    Assert.True(Time.timeScale == 0 && Shown("pauseMenuPanel"));
    Assert.Equal(new Vector2(0, 0), Velocity);
    Run("tap ButtonPlay", Capped);
    Assert.True(Time.timeScale == 1 && Velocity.y > 0);
    Run("tap ButtonRestart");
    Assert.Equal(new Vector2(0, 0), Velocity);
    Run("tap ButtonLevelSelect");
    Assert.Equal("LevelManager", Engine.scene);
    PlayerPrefs.SetString("NAs", "yes");
    Level(0);
    Assert.False(Shown("btnNoAdsObjPauseMenu"));
    Run("tap ButtonGoToHome");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void BallAboveTheScreenShowsTheMarkerAtItsX()
  {
    Level(0);
    // The drag aims slightly right, and after 3 seconds the ball is above the top edge. The marker
    // follows the ball's x with an x scale of half its height over the edge, e.g. 2.5 when the
    // ball is 5 units above orthographicSize.
    Run("drag 540 600 600 300", "wait 3");
    Transform ball = Scenes.ball.transform;
    Assert.True(Shown("showBallPosition") && Shown("showBallPositionSquare"));
    Assert.Equal(ball.position.x, Obj("showBallPosition").transform.position.x, 3);
    Assert.Equal((ball.position.y - Camera.main.orthographicSize) / 2, Obj("showBallPosition").transform.localScale.x, 3);
    Run("rest", "out");
    Assert.False(Shown("showBallPosition"));
  }

  [Fact]
  public void BirdFliesRightAndHidesPastTheBorder()
  {
    Level(3);
    // Checked to one decimal, the bird moves about 3 units right per second and is hidden within 3
    // more seconds.
    float x = Obj("birdFlying").transform.position.x;
    Run("wait 1");
    Assert.Equal(x + 3, Obj("birdFlying").transform.position.x, 1);
    Run("wait 3");
    Assert.False(Shown("birdFlying"));
  }

  [Fact]
  public void BackInALevelGoesToLevelSelectOrHomeInEndlessMode()
  {
    // Back returns to level select, but with EndlessMode set to 1 it goes to the start menu.
    Level(0);
    Run("key Escape");
    Assert.Equal("LevelManager", Engine.scene);
    PlayerPrefs.SetInt("EndlessMode", 1);
    Load("MainScene");
    Run("key Escape");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void PackCompletedScreenLeadsHomeAndOut()
  {
    // Rate opens the store link and back leaves for Start; the pack 1 screen's home button also
    // leads there.
    Load("Pack2Completed");
    Run("tap ButtonRate", "key Escape");
    Assert.Contains("open URL " + Ids.RATE_STORE_LINK, Log);
    Assert.Equal("Start", Engine.scene);
    Load("Pack1Completed");
    Run("tap ButtonGoToHomeScene");
    Assert.Equal("Start", Engine.scene);
  }

  [Fact]
  public void BannersFollowTheLevelsAndTakeTurnsUntilAdsAreRemoved()
  {
    // Level 1 shows no banner, and the next two levels show the smart and the standard banner in
    // turn. Level 48 shows none. The no-ads product is processed directly, as the stub store never
    // pays, and afterwards level 2 shows no banner either.
    Level(0);
    Assert.False(AdManager.Instance.bannerView.Visible || AdManager.Instance.bannerSmartView.Visible);
    Run("tap ButtonNextLevel");
    Assert.True(AdManager.Instance.bannerSmartView.Visible && !AdManager.Instance.bannerView.Visible);
    Run("tap ButtonNextLevel");
    Assert.True(AdManager.Instance.bannerView.Visible && !AdManager.Instance.bannerSmartView.Visible);
    Level(47);
    Assert.False(AdManager.Instance.bannerView.Visible || AdManager.Instance.bannerSmartView.Visible);
    Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(Purchaser.ProductNoAds, ProductType.NonConsumable)));
    Level(1);
    Assert.False(AdManager.Instance.bannerView.Visible || AdManager.Instance.bannerSmartView.Visible);
  }
}
