/*
 * Handles the in-game menu. Pause sets Time.timeScale to 0 and resume sets it back to 1, and other
 * buttons restart or load other scenes. Sound is switched on or off through the "SoundOnOff"
 * preference and AudioListener.volume. It also shares an image with text on Android and opens the
 * more-games link or the no-ads purchase. A saved "NAs" key hides both no-ads buttons and informs
 * the ad manager when the scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
  public ArrowController arrowController;
  public Texture2D shareImage;
  public GameObject rainObj;
  public AudioSource audioRain;
  public AudioSource audioThunder;
  public GameObject pauseMenuPanel;
  public GameObject soundOnImg, soundOffImg;
  public GameObject btnNoAdsObjPauseMenu;
  public GameObject btnNoAdsObjLevelClearedPanel;

  
  void Awake()
  {
    // Time.timeScale carries over between scene loads, so a scene left while paused would
    // otherwise start frozen.
    Time.timeScale = 1;
    if (PlayerPrefs.HasKey("NAs"))
    {
      btnNoAdsObjPauseMenu.SetActive(false);
      btnNoAdsObjLevelClearedPanel.SetActive(false);
      AdManager.Instance.Na();
    }
    

  }

  private void Start()
  {
    // On the first run the preference is created as "On", and the icons stay as the scene set
    // them.
    if (!PlayerPrefs.HasKey("SoundOnOff"))
    {
      PlayerPrefs.SetString("SoundOnOff", "On");
    }
    else
    {
      if (PlayerPrefs.GetString("SoundOnOff") == "On")
      {
        soundOnImg.SetActive(true);
        soundOffImg.SetActive(false);
      }
      else
      {
        soundOnImg.SetActive(false);
        soundOffImg.SetActive(true);
        // Setting AudioListener.volume to 0 silences every source, and the SoundManager flag is
        // kept in step with it.
        AudioListener.volume = 0;
        if (SoundManager.instance != null)
        {
          SoundManager.instance.soundOn = false;
        }
      }
    }
  }

  private void OnDisable()
  {
    // Also restores normal time when this object is disabled or destroyed, such as when a paused
    // scene is left.
    Time.timeScale = 1;
  }

  //Menu "left above" Button
  public void ButtonPause()
  {
    ClickSound();
    AdManager.Instance.interstitialReady = false; //nach pause keine werbung
    // Stops aiming while the pause panel is open; ButtonPlay turns it back on.
    arrowController.arrowActive = false;
    pauseMenuPanel.SetActive(true);
    Time.timeScale = 0;
  }
  
  //Pause Button
  public void ButtonPlay()
  {
    ClickSound();
    arrowController.arrowActive = true;
    pauseMenuPanel.SetActive(false);
    Time.timeScale = 1;
  }
  
  //Level Select Button
  public void ButtonLevelSelect()
  {
    ClickSound();
    SceneManager.LoadScene ("LevelManager");
  }
        
  //Restart Button
  public void ButtonRestart()
  {
    ClickSound();
    SceneManager.LoadScene ("MainScene");
  }
       
  //Sound On / Off Button
  public void ButtonSound()
  {
    // The click is played only after sound is switched back on, because while AudioListener.volume
    // is 0 it would be silent.
    if (PlayerPrefs.GetString("SoundOnOff") == "On")
    {
      soundOnImg.SetActive(false);
      soundOffImg.SetActive(true);
      AudioListener.volume = 0;
      if (SoundManager.instance != null)
      {
        SoundManager.instance.soundOn = false;
      }
      PlayerPrefs.SetString("SoundOnOff","Off");
    }
    else
    {
      soundOnImg.SetActive(true);
      soundOffImg.SetActive(false);
      AudioListener.volume = 1;
      if (SoundManager.instance != null)
      {
        SoundManager.instance.soundOn = true;       //Sound On Off Script
      }
      PlayerPrefs.SetString("SoundOnOff","On");
      ClickSound();
    }
  }
  
  public void ButtonGoToHome()
  {
    ClickSound();
    SceneManager.LoadScene ("Start");
  }

  //SoundManager Scene Button
  void ClickSound()
  {
    if (SoundManager.instance != null)
    {
      SoundManager.instance.Play("click",0.55f,1);
    }
  }
  
  //Share Button
  public void ButtonShare()
  {
    ClickSound();
    StartCoroutine(Share());
  }
  private IEnumerator Share()
  {
    // Waits until the current frame has finished rendering before writing the image.
    yield return new WaitForEndOfFrame();
    // The PNG goes to the app's persistent data folder and is overwritten on every share.
    string destination = Application.persistentDataPath + "/Screenshot.png";
    string chooserText = "Share using";
    string subjectText = "Share";
    // Range with integer bounds excludes the upper one, so the index always stays inside the
    // hashtag array.
    string extraText = Ids.SHARE_TEXT + "\n\n" + StartGController.hashtags[UnityEngine.Random.Range(0, StartGController.hashtags.Length)];
    byte[] png = shareImage.EncodeToPNG();
    File.WriteAllBytes(destination, png);

    // Builds an Android ACTION_SEND intent with the file URI, subject and text, and starts it
    // through a system chooser titled by chooserText. These calls need the Android player.
    var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    var Intent = new AndroidJavaClass("android.content.Intent");
    var Uri = new AndroidJavaClass("android.net.Uri");
    var shareIntent = new AndroidJavaObject("android.content.Intent");
    var file = new AndroidJavaObject("java.io.File", destination);
    var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    shareIntent.Call<AndroidJavaObject>("setAction", Intent.GetStatic<string>("ACTION_SEND"));
    shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_STREAM"), Uri.CallStatic<AndroidJavaObject>("fromFile", file));
    shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_SUBJECT"), subjectText);
    shareIntent.Call<AndroidJavaObject>("putExtra", Intent.GetStatic<string>("EXTRA_TEXT"), extraText);
    shareIntent.Call<AndroidJavaObject>("setType", "image/png");
    var chooser = Intent.CallStatic<AndroidJavaObject>("createChooser", shareIntent, chooserText);
    activity.Call("startActivity", chooser);
    yield return null;
  }
  
  //More Button
  public void ButtonMore()
  {
    ClickSound();
    OpenMoreGames();
  }
  void OpenMoreGames()
  {
    Application.OpenURL (Ids.MORE_GAMES_LINK);				
  }
  
  //NoAds Button
  public void ButtonBuyNoAds()
  {
    ClickSound();
    OpenBuyNoAds();
  }
  void OpenBuyNoAds()
  {
    // The purchase itself is handled by Purchaser.
    Purchaser.Instance.Buy_V_1_2_No_Ads();
  }
  
}
