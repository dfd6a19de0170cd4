/*
 * Wraps the Google Mobile Ads SDK behind one lazily created shared instance that owns at most one
 * interstitial and one banner at a time. PrepInterstitial and PrepBanner each destroy the previous
 * ad, build a new one, attach two kinds of handler and start loading it. The private handlers log
 * and report to Common_Analytics. The lambdas re-raise each SDK event through this class's public
 * events. The banner context chosen in PrepBanner picks both the banner ad unit and the screen
 * label sent with banner analytics.
 */
using GoogleMobileAds.Api;
using System;

public class Common_AdManager
{
    /// <summary>
    /// Passed to MobileAds.Initialize once, when the shared instance is first created.
    /// </summary>
    private const string APP_ID = "YOUR_ADMOB_APP_ID";
    
    /// <summary>
    /// Every interstitial uses this one ad unit, whatever screen asks for it.
    /// </summary>
    private const string SINGLE_PLAYER_INTERSTITIAL_AD_UNIT_ID = "YOUR_SINGLE_PLAYER_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// Banner ad units, one per BannerAdsContextEnum member, chosen by
    /// FromCurrentBannerAdsContextToAdUnit.
    /// </summary>
    private const string MAIN_MENU_BANNER_VIEW_AD_UNIT_ID = "YOUR_MAIN_MENU_BANNER_AD_UNIT_ID";
    private const string SINGLE_PLAYER_BANNER_VIEW_AD_UNIT_ID = "YOUR_SINGLE_PLAYER_BANNER_AD_UNIT_ID";
    private const string HOW_TO_PLAY_BANNER_VIEW_AD_UNIT_ID = "YOUR_HOW_TO_PLAY_BANNER_AD_UNIT_ID";
    private const string CREDITS_BANNER_VIEW_AD_UNIT_ID = "YOUR_CREDITS_BANNER_AD_UNIT_ID";

    /// <summary>
    /// Created on first access to Instance and then returned for the life of the process.
    /// </summary>
    private static Common_AdManager __instanceM = null;

    /// <summary>
    /// Null before the first PrepInterstitial and after CleanInterstitial; ShowInterstitial and
    /// CanShowInterstitial only log or return false while it is null.
    /// </summary>
    private InterstitialAd _interstitialM = null;

    private BannerView _bannerViewM = null;

    public enum BannerAdsContextEnum { MAIN_MENU, SINGLE_PLAYER, HOW_TO_PLAY, CREDITS };

    /// <summary>
    /// Set by every PrepBanner call. It is read when the banner is built to pick its ad unit, and
    /// again when each banner event fires to label analytics.
    /// </summary>
    private BannerAdsContextEnum _currentBannerAdsContextM = BannerAdsContextEnum.MAIN_MENU;

    /// <summary>
    /// Subscribers get this manager as sender, so they never hold the SDK ad object, which each
    /// Prep call replaces.
    /// </summary>
    public event EventHandler<EventArgs> OnInterstitialAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnInterstitialAdFailedToLoad;
    public event EventHandler<EventArgs> OnInterstitialAdOpening;
    public event EventHandler<EventArgs> OnInterstitialAdClosed;
    public event EventHandler<EventArgs> OnInterstitialAdLeavingApplication;

    public event EventHandler<EventArgs> OnBannerAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnBannerAdFailedToLoad;
    public event EventHandler<EventArgs> OnBannerAdOpening;
    public event EventHandler<EventArgs> OnBannerAdClosed;
    public event EventHandler<EventArgs> OnBannerAdLeavingApplication;


    /// <summary>
    /// Private so that Instance is the only way in, which keeps the SDK initialization to one call.
    /// </summary>
    private Common_AdManager()
    {
        MobileAds.Initialize(APP_ID);
    }

    public static Common_AdManager Instance
    {
        get
        {
            if (__instanceM == null)
            {
                __instanceM = new Common_AdManager();
            }

            return __instanceM;
        }
    }
    
    /// <summary>
    /// Gives the label passed as the "Screen" parameter of banner analytics; "UKN" is reached only
    /// for a value outside the four named members.
    /// </summary>
    private string FromCurrentBannerAdsContextToText()
    {
        if(_currentBannerAdsContextM == BannerAdsContextEnum.MAIN_MENU)
        {
            return "MainMenu";
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.SINGLE_PLAYER)
        {
            return "SinglePlayer";
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.HOW_TO_PLAY)
        {
            return "HowToPlay";
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.CREDITS)
        {
            return "Credits";
        }

        return "UKN";
    }

    /// <summary>
    /// Same mapping as above but to ad unit ids; the fallback text is returned only for a value
    /// outside the four members.
    /// </summary>
    private string FromCurrentBannerAdsContextToAdUnit()
    {
        if(_currentBannerAdsContextM == BannerAdsContextEnum.MAIN_MENU)
        {
            return MAIN_MENU_BANNER_VIEW_AD_UNIT_ID;
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.SINGLE_PLAYER)
        {
            return SINGLE_PLAYER_BANNER_VIEW_AD_UNIT_ID;
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.HOW_TO_PLAY)
        {
            return HOW_TO_PLAY_BANNER_VIEW_AD_UNIT_ID;
        }
        else if(_currentBannerAdsContextM == BannerAdsContextEnum.CREDITS)
        {
            return CREDITS_BANNER_VIEW_AD_UNIT_ID;
        }

        return "unexpected_ad_unit";
    }

    /// <summary>
    /// Destroy releases the SDK ad, and nulling the field makes the show checks treat it as absent.
    /// A second call does nothing.
    /// </summary>
    public void CleanInterstitial()
    {
        if (_interstitialM != null)
        {
            _interstitialM.Destroy();
            _interstitialM = null;
        }
    }

    /// <summary>
    /// Loading is asynchronous, so the ad can be shown only after OnInterstitialAdLoaded fires or
    /// CanShowInterstitial turns true. This class never reloads by itself: after one is shown, the
    /// next needs another PrepInterstitial.
    /// </summary>
    public void PrepInterstitial()
    {
        // Destroys the previous interstitial first so it is not left alive once the field points
        // at the new one.
        CleanInterstitial();
        
        // Initialize an InterstitialAd.
        _interstitialM = new InterstitialAd(SINGLE_PLAYER_INTERSTITIAL_AD_UNIT_ID);

        // Add Event Handlers
        _interstitialM.OnAdLoaded += HandleOnInterstitialAdLoaded;
        _interstitialM.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
        _interstitialM.OnAdOpening += HandleOnInterstitialAdOpened;
        _interstitialM.OnAdClosed += HandleOnInterstitialAdClosed;
        _interstitialM.OnAdLeavingApplication += HandleOnInterstitialAdLeftApplication;

        // Add Event Handlers
        _interstitialM.OnAdLoaded += (object sender, EventArgs args) => 
        {
            OnInterstitialAdLoaded?.Invoke(this, args);
        };
        
        _interstitialM.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => 
        {
            OnInterstitialAdFailedToLoad?.Invoke(this, args);
        };

        _interstitialM.OnAdOpening += (object sender, EventArgs args) => 
        {
            OnInterstitialAdOpening?.Invoke(this, args);
        };

        _interstitialM.OnAdClosed += (object sender, EventArgs args) => 
        {
            OnInterstitialAdClosed?.Invoke(this, args);
        };

        _interstitialM.OnAdLeavingApplication += (object sender, EventArgs args) => 
        {
            OnInterstitialAdLeavingApplication?.Invoke(this, args);
        };
        
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        

        // Load the interstitial with the request.
        _interstitialM.LoadAd(request);    
    }

    /// <summary>
    /// Does not throw when nothing is ready, it only logs. Callers that need to know can check
    /// CanShowInterstitial first.
    /// </summary>
    public void ShowInterstitial()
    {
        if (_interstitialM != null)
        {
            if (_interstitialM.IsLoaded())
            {
                _interstitialM.Show();
            }
            else
            {
                UnityEngine.Debug.Log("Interstitial is not ready yet.");
            }
        }
        else
        {
            UnityEngine.Debug.Log("Interstitial is not created yet.");
        }
    }
    
    /// <summary>
    /// True only when an interstitial exists and the SDK reports it loaded. A missing ad also
    /// writes a log line each time this is read.
    /// </summary>
    public bool CanShowInterstitial
    {
        get
        {
            if(_interstitialM != null)
            {
                return _interstitialM.IsLoaded();
            }
            
            UnityEngine.Debug.Log("Interstitial is not created yet.");
            
            return false;
        }

    }

    /// <summary>
    /// Hides the banner before destroying it, then nulls the field so PrepBanner starts from
    /// nothing.
    /// </summary>
    public void CleanBanner()
    {
        if (_bannerViewM != null)
        {
            // Hide
            _bannerViewM.Hide();

            // Destroy
            _bannerViewM.Destroy();

            // Null
            _bannerViewM = null;
        }
    }
    
    /// <summary>
    /// Rebuilds the bottom banner for the given screen context unless the screen is of standard
    /// size.
    /// </summary>
    public void PrepBanner(BannerAdsContextEnum context)
    {
        // Stored before the early return, so analytics labels follow the newest context even when
        // no banner is rebuilt.
        _currentBannerAdsContextM = context;

        // Returns without cleaning anything, so a banner built by an earlier call stays on screen
        // under its old ad unit.
        if (Common_StaticData.MiscellaneousGameSizes.IS_STANDARD_SCREEN_SIZE)
        {
            return;
        }
        
        CleanBanner();

        // Create a banner at the bottom of the screen.
        _bannerViewM = new BannerView(FromCurrentBannerAdsContextToAdUnit(), AdSize.SmartBanner, AdPosition.Bottom);

        // Add Event Handlers
        _bannerViewM.OnAdLoaded += HandleOnBannerAdLoaded;
        _bannerViewM.OnAdFailedToLoad += HandleOnBannerAdFailedToLoad;
        _bannerViewM.OnAdOpening += HandleOnBannerAdOpened;
        _bannerViewM.OnAdClosed += HandleOnBannerAdClosed;
        _bannerViewM.OnAdLeavingApplication += HandleOnBannerAdLeftApplication;

        // Add Event Handlers
        _bannerViewM.OnAdLoaded += (object sender, EventArgs args) => 
        {
            OnBannerAdLoaded?.Invoke(this, args);
        };
        
        _bannerViewM.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => 
        {
            OnBannerAdFailedToLoad?.Invoke(this, args);
        };

        _bannerViewM.OnAdOpening += (object sender, EventArgs args) => 
        {
            OnBannerAdOpening?.Invoke(this, args);
        };

        _bannerViewM.OnAdClosed += (object sender, EventArgs args) => 
        {
            OnBannerAdClosed?.Invoke(this, args);
        };

        _bannerViewM.OnAdLeavingApplication += (object sender, EventArgs args) => 
        {
            OnBannerAdLeavingApplication?.Invoke(this, args);
        };

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        _bannerViewM.LoadAd(request);

        // Show
        _bannerViewM.Show();
    }

    #region Handling Interstitial Ad events.
    /// <summary>
    /// The load result is only logged here; callers learn of it through OnInterstitialAdLoaded and
    /// OnInterstitialAdFailedToLoad.
    /// </summary>
    private void HandleOnInterstitialAdLoaded(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdLoaded Interstitial event received");
    }

    private void HandleOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        UnityEngine.Debug.Log("HandleFailedToReceiveAd Interstitial event received with message: " + args.Message);
    }

    /// <summary>
    /// The SDK's opening event is recorded as "shown" in analytics.
    /// </summary>
    private void HandleOnInterstitialAdOpened(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdOpened Interstitial event received");
        Common_Analytics.Instance.AnalyticsInterstitialAdShown();
    }

    private void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdClosed Interstitial event received");
        Common_Analytics.Instance.AnalyticsInterstitialAdClosed();
    }

    /// <summary>
    /// Leaving the application is the event recorded as an interstitial "opened", and the banner
    /// handlers below map it the same way.
    /// </summary>
    private void HandleOnInterstitialAdLeftApplication(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdLeftApplication Interstitial event received");
        Common_Analytics.Instance.AnalyticsInterstitialAdOpened();
    }

    #endregion

    #region Handling Banner Ad events.
    private void HandleOnBannerAdLoaded(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdLoaded Banner event received");
    }

    private void HandleOnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        UnityEngine.Debug.Log("HandleFailedToReceiveAd Banner event received with message: " + args.Message);
    }

    /// <summary>
    /// The label is read when the event fires, not when the banner was built, so it reflects the
    /// context of the latest PrepBanner.
    /// </summary>
    private void HandleOnBannerAdOpened(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdOpened Banner event received");
        Common_Analytics.Instance.AnalyticsBannerAdShown(FromCurrentBannerAdsContextToText());
    }

    private void HandleOnBannerAdClosed(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdClosed Banner event received");
        Common_Analytics.Instance.AnalyticsBannerAdClosed(FromCurrentBannerAdsContextToText());
    }

    private void HandleOnBannerAdLeftApplication(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("HandleAdLeftApplication Banner event received");
        Common_Analytics.Instance.AnalyticsBannerAdOpened(FromCurrentBannerAdsContextToText());
    }
    #endregion

}
