/*
 * Sets up a play scene. It scales the camera to a fixed world width, places the left, right and
 * bottom border colliders just outside the screen, and builds either the saved level or, in
 * endless mode, a random platform. For fixed levels it reads "posLvl" from PlayerPrefs, shows the
 * level counter, and turns on decorations and colour schemes for particular level indices. Static
 * fields survive scene reloads, so banner requests happen once per run and then alternate between
 * two banner types. Each frame it keeps the frame rate at 60 and handles the Android back key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
  public PlatformController platformController;
  public BallController ballController;
  public RainController rainController;
  public GameObject birdFlying;
  public GameObject lvl27Water;
  public GameObject lvl111Water;
  public GameObject rain;
  public GameObject snow;
  public GameObject moonObj;
  public GameObject starFlickerEffect;
  public GameObject starsBottom;
  public GameObject starsTopAreaHide;
  public GameObject starsGradient;
  public SpriteRenderer starsBottomSprRenderer;
  public SpriteRenderer starsTopAreaHideSprRenderer;
  public SpriteRenderer starsGradientSprRenderer;
  /// <summary>
  /// Static, so it stays false across scene reloads and the first banner setup runs only once per
  /// app run.
  /// </summary>
  private static bool firstStart = true;
  /// <summary>
  /// Counts ShowAds calls between banner re-requests; being static, it survives reloads.
  /// </summary>
  private static int adReq = 0;
  public GameObject borderColliderLeft;
  public GameObject borderColliderRight;
  public GameObject borderColliderBottom;
  public GameObject showBallPositionSquare;
  /// <summary>
  /// Zero-based level index, so level 27 on the counter is index 26. BallController reads it to
  /// save stars and to decide on interstitials.
  /// </summary>
  public int posLvl;
  public GameObject infinityObj;
  public GameObject buttonMenuObj;
  public GameObject buttonHomeObj;
  public GameObject actualLevelOfMaxLevelObj;
  public Text textActualLevelOfMaxLevel;
  /// <summary>
  /// Static toggle that picks which banner ShowAds shows next.
  /// </summary>
  private static bool bannerSwitch = true;
  private int targetFrameRate = 60;
  

  private void Awake()
  {
   
    // Orthographic size is half the visible height, so this keeps the visible width at 16.7 units.
    // A 1080x1920 screen gives 16.7*1920/1080*0.5 ≈ 14.84.
    Camera.main.orthographicSize  = (16.7f * Screen.height / Screen.width) * 0.5f;
    
      //Admob Start
    if (firstStart)
    {
      firstStart = false;
      AdManager.Instance.bannerView.Hide();
      AdManager.Instance.RequestBanner();
      AdManager.Instance.bannerSmartView.Hide();
      AdManager.Instance.RequestSmartBanner();

    }
    //Admob Ende
    if (PlayerPrefs.GetInt("EndlessMode") == 1)
    {
      actualLevelOfMaxLevelObj.SetActive(false);
      infinityObj.SetActive(true);
      buttonMenuObj.SetActive(false);
      buttonHomeObj.SetActive(true);
      CreateRandomPlatform();
 
    }
    else
    {
      CreatePlatform();
    }
    
    
  }

  void Start()
    { 
    /*
       a   L3  b
           .
       e   L0  f
           .
       c   L4  d
     */
      
    //L0
    Vector3 leftEdge = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
    // Puts the left border 2.9 units beyond the left screen edge, out of view.
    float leftBorderX = leftEdge.x - 2.9f;
    borderColliderLeft.transform.position = new Vector3(leftBorderX,borderColliderLeft.transform.position.y,borderColliderLeft.transform.position.z);
    
    //f
    Vector3 rightEdge = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
    float rightBorderX = rightEdge.x + 2.9f;
    borderColliderRight.transform.position = new Vector3(rightBorderX,borderColliderRight.transform.position.y,borderColliderRight.transform.position.z);
    
    //c d
    Vector3 bottomEdge = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
    // The bottom border sits 1.4 units below the bottom screen edge.
    float bottomBorderY = bottomEdge.y - 1.4f;
    borderColliderBottom.transform.position = new Vector3(borderColliderBottom.transform.position.x,bottomBorderY,borderColliderBottom.transform.position.z);
  }

 

  void Update()
  {
    // Sets the 60 fps target again whenever something else has changed
    // Application.targetFrameRate.
    if (targetFrameRate != Application.targetFrameRate)
    {
      Application.targetFrameRate = targetFrameRate;
    }

    if (Application.platform == RuntimePlatform.Android)
    {
      // The Android back key returns to the start scene in endless mode and to level selection
      // otherwise.
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        if (PlayerPrefs.GetInt("EndlessMode") == 1)
        {
          SceneManager.LoadScene("Start");
        }
        else
        {
          SceneManager.LoadScene("LevelManager");
        }
        return;
      }
    }
  }
  
  

  public void CreatePlatform()
  {
    // Defaults to -1 when no level index has been saved.
    posLvl = PlayerPrefs.GetInt("posLvl", -1);
    
    // Shows a one-based counter such as "5/100", using 100 when no pack end is saved.
    textActualLevelOfMaxLevel.text = (posLvl + 1) + "/" + PlayerPrefs.GetInt("LvlEndNumber",100);
        
    if (posLvl == 3)
    {
      // Only the y of the converted point is used (36/40 of the screen height). The bird starts
      // two units right of the left border.
      float xPos = Screen.width / 24;
      Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(xPos,Screen.height / 40  * 36,4));
      birdFlying.transform.position = new Vector3(borderColliderLeft.transform.position.x + 2,pos.y - 1, birdFlying.transform.position.z);
      birdFlying.SetActive(true);
    }

    // Decorations are keyed by zero-based index, so index 26 shows the water of level 27.
    if (posLvl == 26)
    {
      lvl27Water.SetActive(true);
    }
    if (posLvl > 45 && posLvl < 51)
    {
      rain.SetActive(true);
    }
    if (posLvl == 99)
    {
      Camera.main.backgroundColor  = new Color32(149, 169, 186,255);
      showBallPositionSquare.GetComponent<Renderer>().material.color = new Color32(149, 169, 186,255);
      snow.SetActive(true);
    }
    if (posLvl == 110)
    {
      lvl111Water.SetActive(true);
    }
    if (posLvl == 197)
    {
      Camera.main.backgroundColor = new Color32(49, 132, 209, 255);
      showBallPositionSquare.GetComponent<Renderer>().material.color  = new Color32(49, 132, 209, 255);
    }
    if (posLvl == 198)
    {
      Camera.main.backgroundColor = new Color32(20, 76, 165, 255);
      showBallPositionSquare.GetComponent<Renderer>().material.color = new Color32(20, 76, 165, 255);
      starsBottomSprRenderer.color = new Color32(20, 76, 165, 255);
      starsTopAreaHideSprRenderer.color = new Color32(20, 76, 165, 255);
      starsGradientSprRenderer.color = new Color32(219, 112, 254, 255);
      starsBottom.SetActive(true);
      starsTopAreaHide.SetActive(true);
      starsGradient.SetActive(true);
      starFlickerEffect.SetActive(true);
    }
    if (posLvl == 199)
    {
      Camera.main.backgroundColor = new Color32(0, 8, 60, 255);
      showBallPositionSquare.GetComponent<Renderer>().material.color = new Color32(0, 8, 60, 255);
      starsBottomSprRenderer.color = new Color32(0, 8, 60, 255);
      starsTopAreaHideSprRenderer.color = new Color32(0, 8, 60, 255);
      starsGradientSprRenderer.color = new Color32(3, 23, 184, 255);
      starsBottom.SetActive(true);
      starsTopAreaHide.SetActive(true);
      starsGradient.SetActive(true);
      moonObj.SetActive(true);
      starFlickerEffect.SetActive(true);
    }
    
    // Banners show on indices 1–45, 51–94 and 101–194; on all other levels both banner views are
    // hidden.
    if ( ( posLvl > 0 && posLvl < 46 ) || ( posLvl > 50 && posLvl < 95 ) || ( posLvl > 100 && posLvl < 195 ))
    {
       ShowAds();
    }
    else
    {
      AdManager.Instance.bannerView.Hide();
      AdManager.Instance.bannerSmartView.Hide();
    }

    // Builds the level after the scene settings above are applied.
    platformController.GeneratePlatform(posLvl);
  }

  

  public void CreateRandomPlatform()
  {
    ShowAds();
    platformController.GenerateRandomPlatform();
  }
  
  //Admob
  private void ShowAds()
  {
    // After more than ten calls (the twelfth since the last reset), both banners are hidden and
    // requested again, and the counter goes back to 0.
    if (adReq > 10)
    {
      AdManager.Instance.bannerView.Hide();
      AdManager.Instance.RequestBanner();
      AdManager.Instance.bannerSmartView.Hide();
      AdManager.Instance.RequestSmartBanner();
      adReq = 0;
    }
    else
    {
      adReq++;
    }
    // Alternates on each call: the first call in a run shows the smart banner, the next the
    // standard one.
    if (!bannerSwitch)
    {
      AdManager.Instance.bannerSmartView.Hide();
      AdManager.Instance.ShowBanner();
    }
    else
    {
      AdManager.Instance.bannerView.Hide();
      AdManager.Instance.ShowSmartBanner();
    }
    bannerSwitch = !bannerSwitch;
  }
  //Admob End
  

  //SoundManager Scene Button
  void ClickSound()
  {
    if (SoundManager.instance != null)
    {
      SoundManager.instance.Play("click",0.55f,1);
    }
  }
  
  
}
