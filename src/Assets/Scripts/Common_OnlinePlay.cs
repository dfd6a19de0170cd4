/*
 * Wraps Google Play Games sign-in, sign-out, the leaderboard screen and the achievements screen
 * behind a lazily created singleton. The constructor and every LogIn or LogOut call first try to
 * activate the platform, which only succeeds when the device reports some internet reachability.
 * LogIn and LogOut set a transition flag and refuse to start while it is set;
 * NotifyLoginStatusChanged clears it, records the local logged-in state and raises
 * OnNewLoginStatus. A PlayerPrefs key decides whether NewSceneLoaded attempts a silent login, and
 * that key is cleared when the user logs out or an interactive login fails.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;

public sealed class Common_OnlinePlay {
   public delegate void LoginStatusChangedNotify(bool loggedIn, string message);
   public event LoginStatusChangedNotify OnNewLoginStatus;

   public delegate void OnlineHighScoresUIExitNotify();
   public event OnlineHighScoresUIExitNotify OnHighScoresUIExit;

   public delegate void OnlineAchievementsUIExitNotify();
   public event OnlineAchievementsUIExitNotify OnAchievementsUIExit;

   /// <summary>
   /// Instance creates the object on first access, so the constructor's first activation attempt
   /// happens at that moment rather than at startup.
   /// </summary>
   private static Common_OnlinePlay __instanceM = null;
   public static Common_OnlinePlay Instance {
      get {
         if (__instanceM == null) {
            __instanceM = new Common_OnlinePlay();
         }

         return __instanceM;
      }
   }

   /// <summary>
   /// True while an authentication or sign-out is pending; LogIn and LogOut return early without
   /// notifying anyone while it is set.
   /// </summary>
   private bool _transitionInProgressM = false;
   private bool _activatedM = false;
   /// <summary>
   /// When true, IsLoggedIn reports the local flag instead of asking the platform, and LogIn and
   /// LogOut proceed whatever the platform's state.
   /// </summary>
   private bool _ignoreAuthenticationStatusM = false;
   /// <summary>
   /// Last login state passed to NotifyLoginStatusChanged.
   /// </summary>
   private bool _localLoggedInFlagM = false;

   private Common_OnlinePlay() {
      TryActivate();
   }

   /// <summary>
   /// Returns true if the platform is already active or can be activated now; with no reachable
   /// network it returns false and leaves _activatedM unset, so the next call tries again.
   /// </summary>
   private bool TryActivate() {
      if (!_activatedM) {
         if (Application.internetReachability != NetworkReachability.NotReachable) {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.DebugLogEnabled = true;
            // Configure and initialize the platform.
            PlayGamesPlatform.InitializeInstance(config);
            // Activate the Play Games platform.
            PlayGamesPlatform.Activate();
            _activatedM = true;

            return true;
         }
      } else {
         return true;
      }

      return false;
   }

   /// <summary>
   /// The auto-login flag defaults to true when the key has never been written, so a fresh install
   /// attempts a silent login on its first scene.
   /// </summary>
   public void NewSceneLoaded() {
      if (Common_StaticData.PlayerPrefsSettings.GetBoolPlayerPrefsFromIntKey(Common_StaticData.PlayerPrefsSettings.TRY_LOGIN_AT_SCENE_LOAD_KEY_INT, true)) {
         LogIn(true);
      }
   }

   /// <summary>
   /// Auto-login is stored as true before anything else, so even a failed activation below leaves
   /// it enabled for the next scene load.
   /// </summary>
   public void LogIn(bool silent = false) {
      Common_StaticData.PlayerPrefsSettings.SetBoolPlayerPrefsIntoIntKey(Common_StaticData.PlayerPrefsSettings.TRY_LOGIN_AT_SCENE_LOAD_KEY_INT, true);

      if (!TryActivate()) {
         NotifyLoginStatusChanged(false, "PlayGamesPlatform not activated.");
         return;
      }

      if (_transitionInProgressM) {
         return;
      }

      if (_ignoreAuthenticationStatusM || !PlayGamesPlatform.Instance.IsAuthenticated()) {
         _transitionInProgressM = true;

         // Silent mode first calls Authenticate with the silent flag true and only falls back to
         // an interactive attempt if that fails; a failure of the fallback disables auto-login
         // just like a failed explicit login.
         if (silent) {
            PlayGamesPlatform.Instance.Authenticate((silentSuccess, silentMsg) => {
               if (silentSuccess) {
                  NotifyLoginStatusChanged(silentSuccess, silentMsg);
                  Common_Analytics.Instance.AnalyticsLogin();
               } else {
                  PlayGamesPlatform.Instance.Authenticate((explicitSuccess, explicitMsg) => {
                     if (explicitSuccess) {
                        NotifyLoginStatusChanged(explicitSuccess, explicitMsg);
                        Common_Analytics.Instance.AnalyticsLogin();
                     } else {
                        Common_StaticData.PlayerPrefsSettings.SetBoolPlayerPrefsIntoIntKey(Common_StaticData.PlayerPrefsSettings.TRY_LOGIN_AT_SCENE_LOAD_KEY_INT, false);
                        Common_Analytics.Instance.AnalyticsLoginFailed();
                        NotifyLoginStatusChanged(explicitSuccess, explicitMsg);
                     }
                  }, false);
               }
            }, true);
         } else {
            PlayGamesPlatform.Instance.Authenticate((explicitSuccess, explicitMsg) => {
               if (explicitSuccess) {
                  NotifyLoginStatusChanged(explicitSuccess, explicitMsg);
                  Common_Analytics.Instance.AnalyticsLogin();
               } else {
                  Common_StaticData.PlayerPrefsSettings.SetBoolPlayerPrefsIntoIntKey(Common_StaticData.PlayerPrefsSettings.TRY_LOGIN_AT_SCENE_LOAD_KEY_INT, false);
                  Common_Analytics.Instance.AnalyticsLoginFailed();
                  NotifyLoginStatusChanged(explicitSuccess, explicitMsg);
               }
            }, false);
         }
      } else {
         // No platform call is made here; listeners still get a logged-in notification, which also
         // runs InitAchievements.
         NotifyLoginStatusChanged(true, "Already logged in.");
      }
   }

   /// <summary>
   /// Auto-login is turned off first so the next scene load will not sign the user back in, even if
   /// activation then fails.
   /// </summary>
   public void LogOut() {
      Common_StaticData.PlayerPrefsSettings.SetBoolPlayerPrefsIntoIntKey(Common_StaticData.PlayerPrefsSettings.TRY_LOGIN_AT_SCENE_LOAD_KEY_INT, false);

      if (!TryActivate()) {
         NotifyLoginStatusChanged(false, "PlayGamesPlatform not activated.");
         return;
      }

      if (_transitionInProgressM) {
         return;
      }
      
      if (_ignoreAuthenticationStatusM || PlayGamesPlatform.Instance.IsAuthenticated()) {
         _transitionInProgressM = true;
         // Sign out of play games
         PlayGamesPlatform.Instance.SignOut();

         NotifyLoginStatusChanged(false, "Logged out.");
         Common_Analytics.Instance.AnalyticsLogout();
      } else {
         NotifyLoginStatusChanged(false, "Already logged out.");
      }
   }

   /// <summary>
   /// False until the platform has been activated; after that it asks the platform unless
   /// authentication status is being ignored.
   /// </summary>
   public bool IsLoggedIn {
      get {
         if (!_activatedM) {
            return false;
         }

         return _ignoreAuthenticationStatusM ? _localLoggedInFlagM : PlayGamesPlatform.Instance.IsAuthenticated();
      }
   }

   /// <summary>
   /// Empty string when not logged in.
   /// </summary>
   public string UserName {
      get {
         if (IsLoggedIn) {
            return PlayGamesPlatform.Instance.GetUserDisplayName();
         }

         return string.Empty;
      }
   }

   public string UserId {
      get {
         if (IsLoggedIn) {
            return PlayGamesPlatform.Instance.GetUserId();
         }

         return string.Empty;
      }
   }

   public void ShowOnlineHighScores() {
      if (IsLoggedIn) {
         // The exit event is raised from the UI callback whatever status the callback reports.
         PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_high_scores, (status) => { 
            if (null != OnHighScoresUIExit) {
               OnHighScoresUIExit();
            }
         });
      }
   }

   public void ReportOnlineHighScore(int score, string metadata) {
      if (IsLoggedIn) {
         // Scores of zero or below are never sent.
         if (0 < score) {
            PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_high_scores, string.Empty, (success) => {
               if (success) {
                  Common_Analytics.Instance.AnalyticsPostedOnlineHighScore(score, metadata);
               } else {
                  Common_Analytics.Instance.AnalyticsFailedToPostOnlineHighScore(score, metadata);
               }
            });
         }
      }
   }

   public void ShowOnlineAchievements() {
      if (IsLoggedIn) {
         PlayGamesPlatform.Instance.ShowAchievementsUI((status) => {
            if (null != OnAchievementsUIExit) {
               OnAchievementsUIExit();
            }
         });
      }
   }

   /// <summary>
   /// The transition flag is cleared before listeners run, so a handler can start another LogIn or
   /// LogOut from inside the event.
   /// </summary>
   private void NotifyLoginStatusChanged(bool loggedIn, string message) {
      _transitionInProgressM = false;
      _localLoggedInFlagM = loggedIn;

      if (null != OnNewLoginStatus) {
         OnNewLoginStatus(loggedIn, message);
      }

      if (_localLoggedInFlagM) {
         InitAchievements();
      }
   }

   public int ScoreAchievement {
      get {
         return 0;
      }
      set {
      }
   }

   public int FlawlessKillsAchievement {
      get {
         return 0;
      }
      set {
      }
   }

   private void InitAchievements() {
   }
}
