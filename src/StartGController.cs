/*
 * Main menu. Awake hides the banners, loads or seeds the per-level star record in PlayerPrefs,
 * shows the star total and sets which pack 2, no-ads and endless buttons are visible. Start
 * restores the sound setting. The buttons write level ranges or mode flags to PlayerPrefs before
 * loading a scene, toggle sound, start purchases, or open links and the share chooser after a 0.1
 * s Invoke delay. The Facebook route to endless mode depends on ButtonEndlessPlay arming a flag
 * that OnApplicationPause later turns into a saved unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartGController : MonoBehaviour
{
	/// <summary>
	/// Inspector-set star total at or above which pack 2 opens without a purchase.
	/// </summary>
	public int StarsNeededToUnlockPack2;
    public Texture2D shareImage;
    public Text actualStars;
	public GameObject btn2PackStarsNeeded;
	public GameObject btn2PackPlay;
	public GameObject btn2PackUnlock;
	public GameObject youNeedStars295Panel;
	public GameObject soundOnImg;
	public GameObject soundOffImg;
	public GameObject btnNoAdsObj;
	public GameObject panelQuit;
	public GameObject btnEndlessPlayObj;
	public GameObject btnEndlessFacebookObj;
	/// <summary>
	/// Armed by ButtonEndlessPlay before opening Facebook and cleared by the pause that consumes
	/// it.
	/// </summary>
	bool btnEndlessFacebookClicked;
	/// <summary>
	/// Default star record, one character per level: '-' adds nothing to the total and a digit adds
	/// its value.
	/// </summary>
	string levelsPrefs = "0---------------------------------------------------------------------------------------------------0---------------------------------------------------------------------------------------------------";

    void Awake()
	{
		AdManager.Instance.bannerView.Hide();
		AdManager.Instance.bannerSmartView.Hide();
		
		PlayerPrefs.SetInt("posLvl", -1);
		// A first run saves the default record and later runs load the saved one, so
		// GetActualStars counts the stored record either way.
		if (!PlayerPrefs.HasKey("LvlsPrefs"))
		{
			PlayerPrefs.SetString("LvlsPrefs", levelsPrefs);
		}
		else
		{
			levelsPrefs = PlayerPrefs.GetString("LvlsPrefs", levelsPrefs);
		}
		int tmpAllStars = GetActualStars();
		actualStars.text = "" + tmpAllStars;

		// A purchase key or enough stars unlocks pack 2; when both hold, UnlockPack2 simply runs
		// twice with the same result.
		if (PlayerPrefs.HasKey("Pack2Bought"))
		{
			UnlockPack2();
		}
		if (tmpAllStars >= StarsNeededToUnlockPack2)
		{
			UnlockPack2();
		}
		
		if (PlayerPrefs.HasKey("NAs"))
		{
			btnNoAdsObj.SetActive(false);
			AdManager.Instance.Na();
		}

		// Cleared on every menu load, so MainScene is entered in endless mode only after
		// ButtonEndlessPlay sets this to 1.
		PlayerPrefs.SetInt("EndlessMode", 0);
		if (PlayerPrefs.HasKey("FacebookLikedForEndless"))
		{
			btnEndlessPlayObj.SetActive(true);
			btnEndlessFacebookObj.SetActive(false);
		}
	}

    void Start()
	{
		// On a first run the setting is saved as "On" without touching the icons or volume, so the
		// scene's built-in icon states stay.
		if (!PlayerPrefs.HasKey("SoundOnOff"))
		{
			PlayerPrefs.SetString("SoundOnOff", "On");
		}
		else if (PlayerPrefs.GetString("SoundOnOff") == "On")
		{
			soundOnImg.SetActive(true);
			soundOffImg.SetActive(false);
		}
		else
		{
			soundOnImg.SetActive(false);
			soundOffImg.SetActive(true);
			AudioListener.volume = 0;
			if (SoundManager.instance != null)
			{
				SoundManager.instance.soundOn = false;
			}
		}
	}

    void Update()
    {
		// The Android back key arrives as Escape and opens the quit panel instead of leaving at
		// once.
		if (Application.platform == RuntimePlatform.Android) { if (Input.GetKeyDown(KeyCode.Escape)) { panelQuit.SetActive(true); return; } }
	}

	public void ButtonPlayPack1()
	{
		ClickSound();
		// Pack 1 is levels 0 to 100 and pack 2 is 100 to 200, stored as start and end values
		// before "LevelManager" loads.
		PlayerPrefs.SetInt("LvlStartNumber", 0);
		PlayerPrefs.SetInt("LvlEndNumber", 100);
		SceneManager.LoadScene("LevelManager");
	}

	public void ButtonPlayPack2()
	{
		ClickSound();
		// Rechecks the unlock from PlayerPrefs and the record loaded in Awake. For example, with
		// StarsNeededToUnlockPack2 at 10, 9 stars and no purchase key, the stars panel opens
		// instead of a level.
		bool tmpCanUnlockPack2 = false;
		if (PlayerPrefs.HasKey("Pack2Bought"))
		{
			tmpCanUnlockPack2 = true;
		}
		if (GetActualStars() >= StarsNeededToUnlockPack2)
		{
			tmpCanUnlockPack2 = true;
		}
		if (tmpCanUnlockPack2)
		{
			PlayerPrefs.SetInt("LvlStartNumber", 100);
			PlayerPrefs.SetInt("LvlEndNumber", 200);
			SceneManager.LoadScene("LevelManager");
		}
		else
		{
			youNeedStars295Panel.SetActive(true);
		}
	}

	public void ButtonOkYouNeedStars295Panel()
	{
		ClickSound();
		youNeedStars295Panel.SetActive(false);
	}

	public void ButtonSound()
	{
		// Any saved value other than "On" takes the else branch and switches sound on.
		if (PlayerPrefs.GetString("SoundOnOff") == "On")
		{
			soundOnImg.SetActive(false);
			soundOffImg.SetActive(true);
			AudioListener.volume = 0;
			if (SoundManager.instance != null)
			{
				SoundManager.instance.soundOn = false;
			}
			PlayerPrefs.SetString("SoundOnOff", "Off");
		}
		else
		{
			soundOnImg.SetActive(true);
			soundOffImg.SetActive(false);
			AudioListener.volume = 1;
			if (SoundManager.instance != null)
			{
				SoundManager.instance.soundOn = true;
			}
			PlayerPrefs.SetString("SoundOnOff", "On");
			// The click plays only after volume and soundOn are restored, so it is heard when
			// switching on; switching off plays none.
			ClickSound();
		}
	}

	void ClickSound()
	{
		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play("click", 0.55f, 1);
		}
	}

	/// <summary>
	/// Sums the digits in levelsPrefs and skips '-', so "3-2-0" gives 5; any other non-digit
	/// character makes int.Parse throw a FormatException.
	/// </summary>
	int GetActualStars()
	{
		int tmpAllStars = 0;
		for (int i = 0; i < levelsPrefs.Length; i++)
		{
			if (levelsPrefs[i] != '-')
			{
				tmpAllStars += int.Parse("" + levelsPrefs[i]);
			}
		}
		return tmpAllStars;
	}

	void UnlockPack2()
	{
        btn2PackStarsNeeded.SetActive(false);
        btn2PackPlay.SetActive(true);
        btn2PackUnlock.SetActive(false);
	}

    public void ButtonShare()
    {
        ClickSound();
        Invoke("StartShare", 0.1f);
    }

    /// <summary>
    /// Each share from either menu screen picks one entry. Random.Range with int bounds excludes
    /// the maximum, so the 37 entries give indexes 0 to 36, and the array must stay non-empty.
    /// </summary>
    public static string[] hashtags = 
                                   {"#GameInsight #Mobile #android", "#FREE #gaming #indiedev", "#games #retrogaming", "#iOS #android #gamedev #unity3d", "#8bit #\u200Emadewithunity #Friday\u202C", "#Retry #addictive #androidgames", "#android #games #madewithunity", "#games #mobile #madewithunity", "#Golfing #sports #Friday", "#gaming #FREE #Android", "#gameinsight #androidgames", "#follow #androidgames", "#iOS #iPad #iPhone #friday", "#Android #FREE #GooglePlay", "#mobile #AppStore #Friday", "#gamedev #indiedev #madewithunity", "#arcade #nowplaying", "#Golf #fun #8bit #Friday", "#retrogaming #addictive", "#entertainment #8bit", "#retro #gaming #GooglePlay", "#8bit #FREE #\u200Emadewithunity\u202C", "#mobile #Android #arcade", "#follow #game unity3d", "#Android #Friday #game", "#android #nowplaying", "#android #madewithunity", "#nowplaying #8bit #indiedev", "#Gaming #\u200Emadewithunity\u202C", "#love #gaming unity3d", "#8bit #iOS unity3d", "#GooglePlay #videogames", "#Golf #highscore #sports", "#\u200Emadewithunity\u202C #videogames", "#android #8bit #madewithunity", "#follow #Android #indiedev", "#iOS #games #Friday" };
    void StartShare()
    {
        StartCoroutine(Share());
    }

    IEnumerator Share()
    {
        // wait until is done rendering
        yield return new WaitForEndOfFrame();

        string path = Application.persistentDataPath + "/Screenshot.png";
        string chooserText = "Share using";
        string subjectText = "Share";
        string extraText = Ids.SHARE_TEXT + "\n\n" + hashtags[Random.Range(0, hashtags.Length)];

        // encode share image into PNG
        byte[] png = shareImage.EncodeToPNG();
        // save image
        System.IO.File.WriteAllBytes(path, png);

        // intermediary type for access native activity controls.
        var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var Intent = new AndroidJavaClass("android.content.Intent");
        var Uri = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject shareIntent = new AndroidJavaObject("android.content.Intent");
        AndroidJavaObject file = new AndroidJavaObject("java.io.File", path);
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        shareIntent.Call<AndroidJavaObject>("setAction", Intent.GetStatic<string>("ACTION_SEND"));
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_STREAM"), Uri.CallStatic<AndroidJavaObject>("fromFile", file));
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_SUBJECT"), subjectText);
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_TEXT"), extraText);
        shareIntent.Call<AndroidJavaObject>("setType", "image/png");
        AndroidJavaObject chooser = Intent.CallStatic<AndroidJavaObject>("createChooser", shareIntent, chooserText);

        // shows the chooser
        activity.Call("startActivity", chooser);

        yield return null;
    }

    public void ButtonRate()
    {
        ClickSound();
        Invoke("OpenRate", 0.1f);
    }

    public void ButtonFacebook()
    {
        ClickSound();
        Invoke("OpenFacebook", 0.1f);
    }

    public void ButtonMore()
    {
        ClickSound();
        Invoke("OpenMoreGames", 0.1f);
    }

    void OpenFacebook()
    {
        Application.OpenURL(Ids.FACEBOOK_LINK);
    }

    void OpenMoreGames()
    {
        Application.OpenURL(Ids.MORE_GAMES_LINK);
    }

    void OpenRate()
    {
        Application.OpenURL(Ids.RATE_STORE_LINK);
    }

    public void ButtonYoutubeSubscribe()
    {
        ClickSound();
        Invoke("OpenYoutubeSubscribe", 0.1f);
    }

    void OpenYoutubeSubscribe()
    {
        Application.OpenURL(Ids.YOUTUBE_SUBSCRIBE_LINK);
    }

    public void ButtonIxmelixWebsite()
	{
		ClickSound();
		Invoke("OpenIxmelixWebsite", 0.1f);
	}

	void OpenIxmelixWebsite()
	{
		Application.OpenURL(Ids.IXMELIX_WEBSITE_LINK);
	}

	public void ButtonBuyNoAds()
	{
		ClickSound();
		Invoke("OpenBuyNoAds", 0.1f);
	}

	/// <summary>
	/// The no-ads button is hidden only on a later Awake that finds the NAs key; nothing here
	/// updates it after this call.
	/// </summary>
	void OpenBuyNoAds()
	{
		Purchaser.Instance.Buy_V_1_2_No_Ads();
	}

	public void ButtonBuyLevelsPack2()
	{
		ClickSound();
		Invoke("OpenBuyLevelsPack2", 0.1f);
	}

	void OpenBuyLevelsPack2()
	{
		Purchaser.Instance.Buy_V_1_2_Levels_Pack_2();
	}

	/// <summary>
	/// Once FacebookLikedForEndless is saved, this starts MainScene in endless mode; before that it
	/// only arms the flag and opens the Facebook link.
	/// </summary>
	public void ButtonEndlessPlay()
	{
		ClickSound();
		if (PlayerPrefs.HasKey("FacebookLikedForEndless"))
		{
			PlayerPrefs.SetInt("EndlessMode", 1);
			SceneManager.LoadScene("MainScene");
		}
		else 
		{
			// The flag must be set before the delayed OpenFacebook leaves the app, since
			// OnApplicationPause reads it on that pause.
			btnEndlessFacebookClicked = true;
			Invoke("OpenFacebook", 0.1f);
		}
	}

	public void ButtonQuitYes()
	{
		ClickSound();
		Invoke("AppQuit", 0.1f);
	}

	void AppQuit()
	{
		Application.Quit();
	}

	public void ButtonQuitNo()
	{
		ClickSound();
		panelQuit.SetActive(false);
	}

	/// <summary>
	/// Called with true when the app goes to the background, such as after OpenFacebook. If the
	/// endless flag is armed, that pause alone saves FacebookLikedForEndless and swaps in the
	/// endless play button; calls with false are ignored.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
        if (pauseStatus) {
			if (btnEndlessFacebookClicked)
			{
				btnEndlessFacebookClicked = false;
				PlayerPrefs.SetString("FacebookLikedForEndless", "yes");
				btnEndlessPlayObj.SetActive(true);
				btnEndlessFacebookObj.SetActive(false);
			}
        }
    }
}
/// <summary>
/// Constants read by both menu controllers for links and the share message; Share appends two
/// newlines and a random hashtags entry to SHARE_TEXT.
/// </summary>
public static class Ids
{    
    public const string FACEBOOK_LINK = "http://www.facebook.com/Ixmelix";
    public const string MORE_GAMES_LINK = "market://search?q=pub:Ixmelix";
    public const string RATE_STORE_LINK = "market://details?id=com.ixmelix.dorfgolfing";
    public const string YOUTUBE_SUBSCRIBE_LINK = "https://www.youtube.com/user/Ixmelix?sub_confirmation=1";
    public const string IXMELIX_WEBSITE_LINK = "http://www.ixmelix.com";
    public const string SHARE_TEXT = "#MiniGolfCourse :-) \n\nDownload here: https://play.google.com/store/apps/details?id=com.ixmelix.dorfgolfing ";
}
