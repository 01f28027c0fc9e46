/*
 * Screen shown when a level pack ends. It hides both banner ads on load and sends the Android back
 * key and the home button to the "Start" scene. Its share, rate, more-games, Facebook and YouTube
 * buttons each play a click, then run their action 0.1 s later through Invoke. Sharing writes
 * shareImage to a PNG in persistent storage and hands it to an Android share chooser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PackCompletedController : MonoBehaviour
{
	public Texture2D shareImage;

	/// <summary>
	/// Assumes AdManager.Instance and both of its banner views already exist; a null there throws a
	/// NullReferenceException in Awake.
	/// </summary>
	void Awake()
	{
		AdManager.Instance.bannerView.Hide();
		AdManager.Instance.bannerSmartView.Hide();
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android) { if (Input.GetKeyDown(KeyCode.Escape)) { SceneManager.LoadScene("Start"); return; } }
	}

	public void ButtonGoToHomeScene()
	{
		ClickSound();
		SceneManager.LoadScene("Start");
	}

	void ClickSound()
	{
		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play("click", 0.55f, 1);
		}
	}

    public void ButtonShare()
    {
        ClickSound();
        // Invoke finds StartShare by its name string, so renaming that method means changing this
        // string too.
        Invoke("StartShare", 0.1f);
    }

    void StartShare()
    {
        StartCoroutine(Share());
    }

    IEnumerator Share()
    {
        // wait until is done rendering
        yield return new WaitForEndOfFrame();

        // The file is overwritten on each share and holds shareImage, not a capture of the screen.
        string path = Application.persistentDataPath + "/Screenshot.png";
        string chooserText = "Share using";
        string subjectText = "Share";
        // The tag line comes from StartGController.hashtags, so editing that array also changes
        // this screen.
        string extraText = Ids.SHARE_TEXT + "\n\n" + StartGController.hashtags[Random.Range(0, StartGController.hashtags.Length)];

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
        // Uri.fromFile on this java.io.File gives a file URI to the PNG, which goes into
        // EXTRA_STREAM beside the subject and text extras.
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_STREAM"), Uri.CallStatic<AndroidJavaObject>("fromFile", file));
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_SUBJECT"), subjectText);
        shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_TEXT"), extraText);
        shareIntent.Call<AndroidJavaObject>("setType", "image/png");
        // The chooser wraps the intent so the user picks the receiving app, with chooserText as
        // its title.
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
}
