using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Persistent ad singleton: the standard and the smart banner, which exist from Awake so scenes can
/// hide them before any request, and one interstitial. After Na (ads removed) nothing is requested
/// or shown again.
/// </summary>
public class AdManager : MonoBehaviour
{
  public static AdManager Instance;
  public string bannerAdUnitId, smartBannerAdUnitId, interstitialAdUnitId;
  // Game time in seconds that must pass after an interstitial before the next one is offered.
  public float secondsBetweenInterstitials = 60;
  public BannerView bannerView, bannerSmartView;
  public bool interstitialReady;
  private InterstitialAd interstitial;
  private float lastInterstitialTime;
  private bool noAds;

  private void Awake()
  {
    Instance = this;
    DontDestroyOnLoad(gameObject);
    bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
    bannerSmartView = new BannerView(smartBannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
    RequestInterstitial();
  }

  public void RequestBanner()
  {
    bannerView = LoadBanner(bannerView, bannerAdUnitId, AdSize.Banner);
  }

  public void RequestSmartBanner()
  {
    bannerSmartView = LoadBanner(bannerSmartView, smartBannerAdUnitId, AdSize.SmartBanner);
  }

  // Replaces the old view by a new one with a fresh request; after Na the old one stays, hidden.
  private BannerView LoadBanner(BannerView old, string adUnitId, AdSize adSize)
  {
    if (noAds)
    {
      return old;
    }
    old.Destroy();
    BannerView banner = new BannerView(adUnitId, adSize, AdPosition.Bottom);
    banner.LoadAd(new AdRequest.Builder().Build());
    return banner;
  }

  public void ShowBanner()
  {
    if (!noAds)
    {
      bannerView.Show();
    }
  }

  public void ShowSmartBanner()
  {
    if (!noAds)
    {
      bannerSmartView.Show();
    }
  }

  private void RequestInterstitial()
  {
    if (!noAds)
    {
      interstitial = new InterstitialAd(interstitialAdUnitId);
      interstitial.LoadAd(new AdRequest.Builder().Build());
    }
  }

  public void InterstitialTime()
  {
    interstitialReady = !noAds && interstitial.IsLoaded() && Time.time - lastInterstitialTime >= secondsBetweenInterstitials;
  }

  // Started by BallController when a level is holed. A pause in the moment before the ad clears
  // interstitialReady, and then nothing is shown.
  public IEnumerator ShowInterstitialNow()
  {
    yield return new WaitForSeconds(1);
    if (interstitialReady)
    {
      interstitialReady = false;
      interstitial.Show();
      lastInterstitialTime = Time.time;
      interstitial.Destroy();
      RequestInterstitial();
    }
  }

  public void Na()
  {
    noAds = true;
    interstitialReady = false;
    bannerView.Hide();
    bannerSmartView.Hide();
  }
}
