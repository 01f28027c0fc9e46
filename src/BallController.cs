/*
 * Drives the golf ball during play. It applies shots, plays impact sounds, stops the ball when it
 * is nearly still, and puts it back on its pivot after it touches a border. When the ball rests
 * inside the hole trigger, it locks the arrow and may show an interstitial. In level mode it then
 * saves the star rating, unlocks the next level in the "LvlsPrefs" string and runs LevelCompleted
 * to fade in the result panel. In endless mode it reloads MainScene instead. While the ball is
 * above the top of the screen, an indicator follows its x position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BallController : MonoBehaviour
{
  public ArrowController arrowController;
  public GameController gameController;
  public GameObject star1Obj, star2Obj, star3Obj;
  public GameObject bestStarsObj;
  public GameObject bestStar1Obj, bestStar2Obj, bestStar3Obj;
  /// <summary>
  /// Shots taken on this attempt. BallShoot adds one, a border reset sets it back to zero, and the
  /// count decides the star rating.
  /// </summary>
  private int strokeCounter;
  public CanvasGroup canvasGroupUIAnchorTopLeft;
  public CanvasGroup canvasGroupUIAnchorTopRight;
  public CanvasGroup canvasGroupLevelCompleted;
  public GameObject levelCompleteObj;
  public AudioClip ballHit, clap, whistle, firstStrokePos;
  public GameObject pCollider;
  public GameObject golfBallPivotPoint;
  public GameObject showBallPosition;
  public GameObject showBallPositionSquare;
  private float gravityScale;
  public bool ballInTheHole;
  /// <summary>
  /// Set on the first collision so the hit sound in OnCollisionEnter2D plays only once; this class
  /// never clears it.
  /// </summary>
  public bool stay;
  /// <summary>
  /// Set once the ball has finished in the hole, so OnCollisionStay2D no longer unlocks the arrow
  /// after that.
  /// </summary>
  private bool ballInTheHoleStopped;
  private float getGravityScale;
  public float getArrowLength;
  /// <summary>
  /// Cached copy of the saved "LvlsPrefs" string. It has one character per level index: a digit for
  /// the best star count, or '-' for a locked level.
  /// </summary>
  private string tmpLvlsPrefs = String.Empty;

  private void Awake()
  {
    // Stays true until the hole completion has run. This makes OnTriggerStay2D finish the level
    // only once and lets OnCollisionStay2D enable pCollider.
    ballInTheHole = true;
    // Integer division puts both indicators near the top edge: on a 1920-pixel-high screen,
    // 1920/40*39 = 1872 pixels.
    Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0,Screen.height / 40 * 39,0));
    showBallPosition.transform.position = new Vector3(showBallPosition.transform.position.x, pos.y,showBallPosition.transform.position.z);
    showBallPosition.SetActive(false);
    showBallPositionSquare.transform.position = new Vector3(showBallPositionSquare.transform.position.x, pos.y, showBallPositionSquare.transform.position.z);
    showBallPositionSquare.SetActive(false);
 
stay = false;
    ballInTheHoleStopped = false;
    getGravityScale = gameObject.GetComponent<Rigidbody2D>().gravityScale;
    tmpLvlsPrefs = PlayerPrefs.GetString("LvlsPrefs");
  }

  void Start()
  {
   
  }

  void Update()
  {
    if (Input.GetMouseButtonUp(0))
    {
      pCollider.SetActive(false);
    }

    // A viewport y above 1 means the ball has left the top of the screen.
    if (Camera.main.WorldToViewportPoint(gameObject.transform.position).y > 1f)
    {
    Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0));
      showBallPosition.SetActive(true);
      // The indicator width grows with the distance above the top edge: a ball 3 units above it
      // gives an x scale of 1.5.
      float tmpscaleCoord = (gameObject.transform.position.y - pos.y) / 2;
      showBallPosition.transform.localScale = new Vector3(tmpscaleCoord,showBallPosition.transform.localScale.y,showBallPosition.transform.localScale.z);
      showBallPosition.transform.position = new Vector3(gameObject.transform.position.x, showBallPosition.transform.position.y, showBallPosition.transform.position.z);
      showBallPositionSquare.SetActive(true);
      showBallPositionSquare.transform.position = new Vector3(gameObject.transform.position.x, showBallPositionSquare.transform.position.y, showBallPositionSquare.transform.position.z);
    }
    else
    {
      showBallPosition.SetActive(false);
      showBallPosition.transform.localScale = new Vector3(0,showBallPosition.transform.localScale.y,showBallPosition.transform.localScale.z);
      showBallPositionSquare.SetActive(false);
    }
  }

  /// <summary>
  /// An impulse changes the velocity at once, and each call counts as one stroke.
  /// </summary>
  public void BallShoot(Vector2 getForce)
  {
    gameObject.GetComponent<Rigidbody2D>().AddForce(getForce,ForceMode2D.Impulse);
    strokeCounter++;
  }

  void OnTriggerEnter2D(Collider2D other)
  {
    if (other.gameObject.tag == "BallInTheHole")
    {
      pCollider.SetActive(false);
    }
    // Touching a border puts the ball back on its pivot point, stopped and upright, and restarts
    // the stroke count.
    if (other.gameObject.tag == "BorderBoxCollider")
    {
      GetComponent<AudioSource>().volume = 0.7f;
      GetComponent<AudioSource>().priority = 0;
      GetComponent<AudioSource>().PlayOneShot(firstStrokePos);
      gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
      gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
      gameObject.transform.rotation = golfBallPivotPoint.transform.rotation;
      gameObject.transform.position = golfBallPivotPoint.transform.position;
      // Lifts the ball by a fixed offset above the pivot position.
      gameObject.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y + 0.06347f , gameObject.transform.position.z);
      gameObject.transform.rotation = Quaternion.identity;
      strokeCounter = 0;
    }
  }

  private void OnTriggerStay2D(Collider2D other)
  {
    if (ballInTheHole)
    {
      // The speed is rounded to five decimals, so only a ball that has practically stopped inside
      // the hole trigger completes the level.
      if (Math.Round(GetComponent<Rigidbody2D>().velocity.magnitude, 5) < 0.001f && other.gameObject.tag == "BallInTheHole")
      {
        ballInTheHole = false;
        ballInTheHoleStopped = true;
        // Deactivating the hole trigger stops further trigger callbacks from it.
        other.gameObject.SetActive(false);
        arrowController.lockTouch = true;
        arrowController.SetArrowAlpha(true);
        GetComponent<AudioSource>().volume = 0.9f;
        GetComponent<AudioSource>().PlayOneShot(clap);
        
        // Interstitials are considered only for level indices 1–94 and 101–194, or for any hole in
        // endless mode.
        if ((gameController.posLvl > 0 && gameController.posLvl < 95) || (gameController.posLvl > 100 && gameController.posLvl < 195) || PlayerPrefs.GetInt("EndlessMode") == 1)
        {
          AdManager.Instance.InterstitialTime();
          if (AdManager.Instance.interstitialReady)  //is Ad Available
          {
            StartCoroutine(AdManager.Instance.ShowInterstitialNow());
          }
          
        }
        if (PlayerPrefs.GetInt("EndlessMode") == 0)
        {
          if (gameController.posLvl == 99 || gameController.posLvl == 199)
          {
            Invoke("PlayWhistle", 1);
          }
       
          // Turns the rating (1–3) into text so its single character can be written into the
          // progress string.
          string tmpstarRateStr = String.Empty + StarRateActualLevel(strokeCounter);
          char tmpCharStarRate = tmpstarRateStr[0];
          // The saved rating is only raised, never lowered: a 2-star finish on a level saved as 3
          // keeps the 3. The character at posLvl must be a digit here.
          if (Int32.Parse(tmpstarRateStr) > Int32.Parse(String.Empty + tmpLvlsPrefs[gameController.posLvl]))
          {
            tmpLvlsPrefs = ChangeCharInString(tmpLvlsPrefs, gameController.posLvl, tmpCharStarRate);
          }
          int nextLvl = gameController.posLvl + 1;
          // Unlocks the following level by changing its '-' to '0'. The length check keeps the
          // last level in the string from indexing past the end.
          if (nextLvl < tmpLvlsPrefs.Length && tmpLvlsPrefs[nextLvl] == '-') //next Level locked?
          {
            tmpLvlsPrefs = ChangeCharInString(tmpLvlsPrefs, nextLvl, '0');
          }
          PlayerPrefs.SetString("LvlsPrefs", tmpLvlsPrefs);
   
          StartCoroutine("LevelCompleted");
        }
        else
        {
          // After four seconds MainScene reloads, and GameController builds a new random platform
          // because EndlessMode is still 1.
          Invoke("LoadMainScene",4f);
        }
      }
    }
  }

 private void LoadMainScene()
 {
   SceneManager.LoadScene("MainScene");
 }
 
  IEnumerator LevelCompleted()
  {
    // Waits four seconds, then sends the one-based level number to Unity Analytics.
    yield return new WaitForSeconds(4);

    //Unity Analytic
    Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object>
    {
      { "level_id" , gameController.posLvl + 1},
    });

    arrowController.arrowActive = false;
    
    int tmpStarCounter = StarRateActualLevel(strokeCounter);
    // The save already holds the higher of the two ratings, so a smaller current rating means an
    // earlier run did better. That best rating is then shown as well; for example, a saved 3 with
    // a current 1 shows three best stars.
    if (tmpStarCounter < Int32.Parse(String.Empty + tmpLvlsPrefs[gameController.posLvl]))
    {
      bestStarsObj.SetActive(true);
      int tmpStarRate = Int32.Parse(String.Empty + tmpLvlsPrefs[gameController.posLvl]);
      if (tmpStarRate == 1)
      {
        bestStar1Obj.SetActive(true);
      }
      if (tmpStarRate == 2)
      {
        bestStar1Obj.SetActive(true);
        bestStar2Obj.SetActive(true);
      }
      if (tmpStarRate == 3)
      {
        bestStar1Obj.SetActive(true);
        bestStar2Obj.SetActive(true);
        bestStar3Obj.SetActive(true);
      }
    }

    float t = 1.0f;
    canvasGroupUIAnchorTopLeft.interactable = false;
    canvasGroupUIAnchorTopRight.interactable = false;
    levelCompleteObj.SetActive(true);
    while(t > 0.0f)
    {
      // Subtracting five times the frame time fades out the corner UI and fades in the completion
      // panel in about 0.2 seconds.
      t -= Time.deltaTime * 5;
      canvasGroupUIAnchorTopLeft.alpha = t;
      canvasGroupUIAnchorTopRight.alpha = t;
      canvasGroupLevelCompleted.alpha = 1-t;
      yield return null;
    }
    // Sets the final alphas exactly, because t usually ends slightly below zero.
    canvasGroupUIAnchorTopLeft.alpha = 0;
    canvasGroupUIAnchorTopRight.alpha = 0;
    canvasGroupLevelCompleted.alpha = 1;
    canvasGroupLevelCompleted.interactable = true;
    yield return new WaitForSeconds(0.1f);
    
    //Stars
    
    int tmpCounter = 0;
    // Reveals one star every 0.45 seconds and raises each collect sound's pitch by 1/8: 1, 1.125
    // and 1.25 for three stars.
    while (tmpStarCounter > 0)
    {
      tmpStarCounter--;
      yield return new WaitForSeconds(0.45f);
      if (SoundManager.instance != null)
      {
        SoundManager.instance.Play("collect", 0.8f, 1 + tmpCounter / 8f);
      }
      tmpCounter++;
      if (tmpCounter == 1)
      {
        star1Obj.SetActive(true);
      }
      if (tmpCounter == 2)
      {
        star2Obj.SetActive(true);
      }
      if (tmpCounter == 3)
      {
        star3Obj.SetActive(true);
      }
      yield return null;
    }
    yield return null;
  }

 

  /// <summary>
  /// Stores the next index under "posLvl", which GameController.CreatePlatform reads when MainScene
  /// loads. After the pack's last level it opens the completion scene for a pack ending at 100 or
  /// 200.
  /// </summary>
  public void ButtonNextLevel()
  {
    ClickSound();
    int nextLvl = gameController.posLvl;
    nextLvl++;
    if (nextLvl < PlayerPrefs.GetInt("LvlEndNumber"))
    {
      PlayerPrefs.SetInt("posLvl",nextLvl);
      SceneManager.LoadScene ("MainScene");
    }
    else //last lvl of pack
    {
      if (PlayerPrefs.GetInt("LvlEndNumber") == 100)
      {
        SceneManager.LoadScene ("Pack1Completed");
      }
      if (PlayerPrefs.GetInt("LvlEndNumber") == 200)
      {
        SceneManager.LoadScene ("Pack2Completed");
      }
    }
  }

  //SoundManager Scene Button
  void ClickSound()
  {
    if (SoundManager.instance != null)
    {
      SoundManager.instance.Play("click",0.55f,1);
    }
  }

  /// <summary>
  /// Strings are immutable, so the character is replaced in a copied array. The position must lie
  /// inside the string.
  /// </summary>
  string ChangeCharInString(string actualStr, int changeCharAtPos, char newChar)
  {
    char[] characters = actualStr.ToCharArray();
    characters[changeCharAtPos] = newChar;
    return new String(characters);
  }

  /// <summary>
  /// One stroke gives 3 stars, two give 2, and any other count, including 0, gives 1.
  /// </summary>
  int StarRateActualLevel(int strokes)
  {
    int tmpStarRate = 1;
    if (strokes == 1)
    {
      tmpStarRate = 3;
    }
    if (strokes == 2)
    {
      tmpStarRate = 2;
    }
    return tmpStarRate;
  }

 
  void PlayWhistle()
  {
    GetComponent<AudioSource>().PlayOneShot (whistle);
  }
  
  void OnCollisionEnter2D(Collision2D coll)
  {
    if (!stay)
      
    {
      // Faster impacts sound louder: speed 4 gives volume 0.5, and speed 8 or more gives full
      // volume.
      GetComponent<AudioSource>().volume = Mathf.Clamp01 (GetComponent<Rigidbody2D>().velocity.magnitude / 8);
      GetComponent<AudioSource>().PlayOneShot (ballHit);
      stay = true;
    }
  }

  void OnCollisionExit2D(Collision2D coll)
  {
    pCollider.SetActive(false);
  }

  void OnCollisionStay2D(Collision2D coll)
  { 
    // A speed that rounds below 0.0002 is set to zero. The arrow is then unlocked for the next
    // shot, unless the ball has already finished in the hole.
    if (Math.Round(GetComponent<Rigidbody2D>().velocity.magnitude, 4) < 0.0025f)
    {
      if (Math.Round(GetComponent<Rigidbody2D>().velocity.magnitude, 4) < 0.0002f)
      {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        if (!ballInTheHoleStopped)
        {
          arrowController.lockTouch = false;
          arrowController.SetArrowAlpha(false);
        }
      }
    }
    // pCollider is on while the ball touches something before the hole is done. Releasing the
    // mouse, leaving the collision or entering the hole trigger turns it off again.
    if (ballInTheHole)
    {
      pCollider.SetActive(true);
    }
  }
}
