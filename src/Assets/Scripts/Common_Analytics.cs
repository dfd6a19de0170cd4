/*
 * Sends gameplay, navigation, store and ad events to Firebase Analytics through one lazily created
 * shared instance. Creating the instance starts an asynchronous Firebase dependency check. Only
 * when that check reports the dependencies available is collection enabled and _initializedM set.
 * Every logging method checks that flag first and returns silently until then, so events raised
 * earlier are dropped, not queued. Most methods log one or two events under fixed names, some with
 * score, time, id or screen parameters.
 */
using Firebase;

using UnityEngine;


public class Common_Analytics
{
    /// <summary>
    /// Built on the first Instance access, and that starts the dependency check.
    /// </summary>
    private static Common_Analytics __instanceM = null;
    /// <summary>
    /// Records whether the app-start events were logged. It is cleared when the instance is created
    /// and set only by AnalyticsAppStarted.
    /// </summary>
    private static bool __appStartM = false;

    /// <summary>
    /// Set only by InitializeFirebase, from the continuation of the dependency check.
    /// </summary>
    private bool _initializedM = false;

    /// <summary>
    /// Returns at once; the check completes later, and until then every logging call is a no-op.
    /// </summary>
    private Common_Analytics()
    {
        TryActivate();
    }

    public static Common_Analytics Instance
    {
        get
        {
            if (__instanceM == null)
            {
                __instanceM = new Common_Analytics();
                __appStartM = false;
            }

            return __instanceM;
        }
    }
    
    /// <summary>
    /// Holds UnavailableOther until the dependency check finishes and overwrites it with the task's
    /// result.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    /// <summary>
    /// The lambda runs when CheckAndFixDependenciesAsync completes. Any status other than Available
    /// logs an error and leaves analytics off for the life of the instance.
    /// </summary>
    private void TryActivate()
    {
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                InitializeFirebase();

            }
            else
            {
                Debug.LogError(
                    "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    /// <summary>
    /// Turns on collection and then raises the flag, so a logging call that sees the flag also sees
    /// collection enabled.
    /// </summary>
    private void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        
        _initializedM = true;
    }

    //ANALYTICS - LOG IN/OUT
    public void AnalyticsLogin()
    {
        // Each logging method repeats this guard. Before initialization it returns without logging
        // or raising an error.
        if (!_initializedM)
        {
            return;
        }

        // Logs the standard Firebase login event and a custom "LogIn" event, so both names get a
        // count.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("LogIn");
    }

    public void AnalyticsLogout()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("LogOut");
    }

    public void AnalyticsLoginFailed()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("LogInFail");
    }

    //ANALYTICS - NAVIGATION STUFF
    public void AnalyticsEnterScreen(string screenName)
    {
        if (!_initializedM)
        {
            return;
        }

        // The screen name is used as both screen name and screen class. The event name is built
        // from it, so "Menu" logs "EnterScreen_Menu".
        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(screenName, screenName);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("EnterScreen_" + screenName);
    }

    //ANALYTICS - APPLICATION STUFF
    public void AnalyticsAppStarted()
    {
        // If this runs before initialization it returns without setting __appStartM, so a later
        // call can still log the start.
        if (!_initializedM)
        {
            return;
        }

        // Once set, the flag stays set, so the app-start events are logged at most once per
        // instance.
        if (__appStartM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventAppOpen);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("StartApp");
        __appStartM = true;
    }

    public void AnalyticsExited()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("ExitApp");
    }

    public void AnalyticsShare()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("ShareApp");
    }

    public void AnalyticsRate()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("RateApp");
    }

    //ANALYTICS - GAMEPLAY STUFF
    public void AnalyticsGameplayStarted()
    {
        if (!_initializedM)
        {
            return;
        }

        // Logs the standard level-start event plus a custom "StartLevel" event.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelStart);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("StartLevel");
    }

    public void AnalyticsGameplayEnded(int score, float playTime)
    {
        if (!_initializedM)
        {
            return;
        }

        // One call logs four events. The score and play time are attached to both the standard
        // post-score event and the custom "GameplayScore" event.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelEnd);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("EndLevel");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventPostScore, 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, score),
                        new Firebase.Analytics.Parameter("PlayTime", playTime)
            });

        Firebase.Analytics.FirebaseAnalytics.LogEvent("GameplayScore", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, score),
                        new Firebase.Analytics.Parameter("PlayTime", playTime)
            });
    }

    public void AnalyticsPostedOnlineHighScore(int score, string metadata)
    {
        if (!_initializedM)
        {
            return;
        }

        // The metadata string is sent as given, next to the score under Firebase's standard score
        // parameter.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("PostOnlineHighScore", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, score),
                        new Firebase.Analytics.Parameter("Metadata", metadata)
            });
    }

    public void AnalyticsFailedToPostOnlineHighScore(int score, string metadata)
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("FailPostOnlineHighScore", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, score),
                        new Firebase.Analytics.Parameter("Metadata", metadata)
            });
    }
    
    public void AnalyticsUnlockedAchievement(string Id)
    {
        if (!_initializedM)
        {
            return;
        }

        // The achievement id is the only parameter sent.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("UnlockAchievement", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("Id", Id)
            });
    }

    public void AnalyticsFailedToUnlockAchievement(string Id)
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("FailUnlockAchievement", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("Id", Id)
            });
    }

    public void AnalyticsGamePaused()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("PauseGame");
    }

    public void AnalyticsGameResumed()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("ResumeGame");
    }
    
    public void AnalyticsInterstitialAdShown()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("ShowInterstitialAd");
    }

    public void AnalyticsInterstitialAdOpened()
    {
        if (!_initializedM)
        {
            return;
        }

        // In Common_AdManager this is called from the interstitial's leave-application handler,
        // not from its opening handler.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("OpenInterstitialAd");
    }

    public void AnalyticsInterstitialAdClosed()
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("CloseInterstitialAd");
    }
    
    public void AnalyticsBannerAdShown(string context)
    {
        if (!_initializedM)
        {
            return;
        }

        // The context is the label from Common_AdManager's banner context, sent as the "Screen"
        // parameter.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("ShowBannerAd", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("Screen", context)
            });
    }

    public void AnalyticsBannerAdOpened(string context)
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("OpenBannerAd", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("Screen", context)
            });
    }

    public void AnalyticsBannerAdClosed(string context)
    {
        if (!_initializedM)
        {
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("CloseBannerAd", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("Screen", context)
            });
    }

    public void AnalyticsInvalidScreenAspectRatio()
    {
        if (!_initializedM)
        {
            return;
        }

        // Screen.width and Screen.height are read at call time, so the sizes are those in force
        // when this is called.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("InvalidScreenAspectRatio", new Firebase.Analytics.Parameter[]{
                                        new Firebase.Analytics.Parameter("ScreenWidth", Screen.width),
                                        new Firebase.Analytics.Parameter("ScreenHeight", Screen.height)});
    }

    public void AnalyticsPurchasedAmmo(int fastBulletsClipsNum, int HEbulletsClipsNum, int initialCredits, int finalCredits)
    {
        if(!_initializedM)
        {
            return;   
        }
        
        // All four counts are sent as given; the method does not check that initial and final
        // credits agree with the purchase.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("PurchaseAmmo", 
            new Firebase.Analytics.Parameter[]{
                        new Firebase.Analytics.Parameter("FastBulletsNum", fastBulletsClipsNum),
                        new Firebase.Analytics.Parameter("HEBulletsNum", HEbulletsClipsNum),
                        new Firebase.Analytics.Parameter("InitialCredits", initialCredits),
                        new Firebase.Analytics.Parameter("FinalCredits", finalCredits)
            });
    }
}
