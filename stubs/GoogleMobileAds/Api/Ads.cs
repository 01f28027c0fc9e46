// Stand-in for the Google Mobile Ads plugin's ad types that src/ uses and lacks: a plain ad network
// that fills every request and logs what it loads, shows and hides.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
  public class AdRequest
  {
    public class Builder
    {
      public AdRequest Build()
      {
        return new AdRequest();
      }
    }
  }

  public class AdSize
  {
    public static readonly AdSize Banner = new AdSize("banner"), SmartBanner = new AdSize("smart banner");
    readonly string name;

    AdSize(string name)
    {
      this.name = name;
    }

    public override string ToString()
    {
      return name;
    }
  }

  public class AdFailedToLoadEventArgs : EventArgs
  {
  }

  public class CustomNativeEventArgs : EventArgs
  {
  }

  public class BannerView
  {
    readonly string name;

    public BannerView(string adUnitId, AdSize adSize, AdPosition position)
    {
      name = adSize + " " + adUnitId;
    }

    public bool Visible { get; private set; }

    public void LoadAd(AdRequest request)
    {
      Debug.Log("ad loaded: " + name);
    }

    public void Show()
    {
      SetVisible(true);
    }

    public void Hide()
    {
      SetVisible(false);
    }

    public void Destroy()
    {
      Hide();
    }

    void SetVisible(bool visible)
    {
      if (Visible != visible)
      {
        Visible = visible;
        Debug.Log("ad " + (visible ? "shown: " : "hidden: ") + name);
      }
    }
  }

  public class InterstitialAd
  {
    readonly string adUnitId;
    bool loaded;

    public InterstitialAd(string adUnitId)
    {
      this.adUnitId = adUnitId;
    }

    public void LoadAd(AdRequest request)
    {
      loaded = true;
      Debug.Log("ad loaded: interstitial " + adUnitId);
    }

    public bool IsLoaded()
    {
      return loaded;
    }

    public void Show()
    {
      loaded = false;
      Debug.Log("ad shown: interstitial " + adUnitId);
    }

    public void Destroy()
    {
      loaded = false;
    }
  }
}
