/*
 * Runs the main menu scene. It keeps four overlay canvases (screen ratio warning, quit
 * confirmation, ammo store, local high scores) so that at most one is shown at a time, and it
 * disables the menu buttons while an overlay is open; CancelAction closes them all and turns the
 * buttons back on. Start hides every canvas and subscribes to the login and online UI exit events.
 * On the first scene load of the run, Start delays analytics, online play and banner setup by one
 * to two seconds; on later loads it runs them at once. Buttons that leave the scene or quit first
 * wait briefly so the click sound can play, then call PrepLeaveScene to stop the delayed
 * coroutines, clear the banner and unsubscribe the handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class MM_TransitionHandler : MonoBehaviour
{
	// display variables
	public Canvas invalidScreenAspectRatioCanvasM;
	public Canvas confirmQuitCanvasM;
	public Canvas ammoStoreCanvasM;
	public Canvas localHighScoresCanvasM;
	public Sprite loginImageM;
	public Sprite logoutImageM;
	public Button loginBtnM;
	public Text loginTextM;
	public Button newGameBtnM;
	public Button howToPlayBtnM;
	public Button creditsBtnM;
	public Button ammoStoreBtnM;
	public Button highScoresBtnM;
	public Button achievementsBtnM;
	public Button quitBtnM;
	public Button soundsBtnM;
	public Slider soundsVolumeSliderM;
	public Button shareBtnM;
	public Button rateBtnM;
	public Common_SoundsHandler soundHandlerM;
	public Font scoreFontM;

	/// <summary>
	/// Used only to cancel a pending purchase when Escape closes the store on Android.
	/// </summary>
	public MM_FlakAmmoStore ammoStoreM;
	/// <summary>
	/// Created in Start and read by OnGUI every frame, so the score list always reflects its
	/// current contents.
	/// </summary>
	private Common_HighScores _highScoresM;
	/// <summary>
	/// True while the local scores are drawn. It gates both the OnGUI drawing and the touch
	/// scrolling in Update. ShowHighScores sets it and CancelAction clears it.
	/// </summary>
	private bool _localHighScoresShownM;
	/// <summary>
	/// Set when a touch begins inside the score panel and cleared when that touch ends or is
	/// canceled, so only drags that start on the panel move the list.
	/// </summary>
	private bool _canScrollHighScoresM;
	/// <summary>
	/// Static, so it keeps its value across scene loads. It is false only for the first Start of
	/// the run, which selects the delayed startup path.
	/// </summary>
	private static bool _MMPreviouslyLoadedM = false;
	/// <summary>
	/// Shared by Update, which adds touch drag to y, and by OnGUI, which passes it to
	/// BeginScrollView and stores the returned value back.
	/// </summary>
	private Vector2 _highScoreScrollPositionM = Vector2.zero;

	// constants
	private const int SCORE_TOP_LEFT_PANEL_X_COORD = 50;
	private const int SCORE_TOP_LEFT_PANEL_Y_COORD = 580;
	private const int SCORE_PANEL_WIDTH = 1340;
	private const int SCORE_PANEL_HEIGHT = 1340;
	private const int SCORE_LINE_HEIGHT = 134;
	private const int SCORE_INDEX_WIDTH = 134;
	private const int SCORE_PLAYER_NAME_WIDTH = 800;
	private const int SCORE_VALUE_WIDTH = 134;
	private const float SOUNDS_WAIT_S = 0.15F;

	private const string SHARE_HEADER = "Flak Defense";
	private const string SHARE_BODY = "https://play.google.com/store/apps/details?id=com.BrilaVo.FlakDefense";
	private const string RATE_URL = "market://details?id=com.BrilaVo.FlakDefense/";
	private const string LOGGED_IN_MESSAGE_SUFFIX = "\nPress the gamepad icon on the left to sign out.";
	private const string LOGGED_OUT_MESSAGE_SUFFIX = "\nPress the gamepad icon on the left to sign in.";

	#region System interfaces
	// construction and initialization
	void Awake( )
	{
	}
	
	// utilities
	void Start( )
	{
		// All overlays start hidden; the ratio warning may be reopened further down in Start.
		invalidScreenAspectRatioCanvasM.enabled = false;
		confirmQuitCanvasM.enabled = false;
		ammoStoreCanvasM.enabled = false;
		localHighScoresCanvasM.enabled = false;
		
		_highScoresM = new Common_HighScores( );
		// Puts the button in its logged-out look before the event subscription. The handler does
		// not read the message argument.
		OnLoginStatusChanged( false, "Init" );
		Common_OnlinePlay.Instance.OnNewLoginStatus += this.OnLoginStatusChanged;

		// The delayed coroutines are started by name so that PrepLeaveScene can stop them by the
		// same name. Unity's StopCoroutine with a string only stops coroutines that were started
		// with that string.
		if( !_MMPreviouslyLoadedM ) {
			StartCoroutine( nameof( LazyAnalyticsInternal ) );
			StartCoroutine( nameof( LazyOnlineHighScoresInternal ) );
			StartCoroutine( nameof( LazyBannerAdsInternal ) );
		}
		else {
			Common_Analytics.Instance.AnalyticsAppStarted( );
			Common_Analytics.Instance.AnalyticsEnterScreen( "MainMenu" );
			Common_OnlinePlay.Instance.NewSceneLoaded( );
			Common_AdManager.Instance.PrepBanner( Common_AdManager.BannerAdsContextEnum.MAIN_MENU );
		}

		Common_OnlinePlay.Instance.OnHighScoresUIExit += this.ExitOnlinePlayUI;
		Common_OnlinePlay.Instance.OnAchievementsUIExit += this.ExitOnlinePlayUI;
		
		// Runs after the subscriptions; it opens the warning and disables the menu buttons.
		if( !Common_StaticData.MiscellaneousGameSizes.IS_ACCEPTED_SCREEN_RATIO ) {
			ShowInvalidScreenAspectRatioMessage( );
		}

		// A zero scale hides the button visually, but SetMMButtonsEnabled still toggles it.
		achievementsBtnM.transform.localScale = Vector3.zero;

		// Set last so that this Start call still sees the first-load value.
		_MMPreviouslyLoadedM = true;
	}
	
	IEnumerator LazyAnalyticsInternal( )
	{
		yield return new WaitForSeconds( 1F );
		Common_Analytics.Instance.AnalyticsAppStarted( );
		Common_Analytics.Instance.AnalyticsEnterScreen( "MainMenu" );
	}

	IEnumerator LazyOnlineHighScoresInternal( )
	{
		yield return new WaitForSeconds( 1.5F );
		Common_OnlinePlay.Instance.NewSceneLoaded( );
	}

	IEnumerator LazyBannerAdsInternal( )	
	{
		yield return new WaitForSeconds( 2F );
		Common_AdManager.Instance.PrepBanner( Common_AdManager.BannerAdsContextEnum.MAIN_MENU );
	}

	void Update( )
	{
		// Escape is checked in priority order: ratio warning, store, scores, then quit. With no
		// overlay open, Escape asks to quit. A second Escape then quits on Android or closes the
		// dialog on Windows.
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			if( invalidScreenAspectRatioCanvasM.enabled ) {
				if( Application.platform == RuntimePlatform.Android ) {
					QuitGame( );
				}
			}
			else if( ammoStoreCanvasM.enabled ) {
				if( Application.platform == RuntimePlatform.Android ) {
					CancelAction( );
					// Runs after CancelAction has closed the store canvas, so the store also drops
					// any pending purchase.
					ammoStoreM.CancelPurchase( );
				}
			}
			else if( localHighScoresCanvasM.enabled ) {
				CancelAction( );
			}
			else if( !confirmQuitCanvasM.enabled ) {
				AskQuit( );
			}
			else {
				if( Application.platform == RuntimePlatform.Android ) {
					QuitGame( );
				}
				else if( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ) {
					CancelAction( );
				}
			}
		}
		
		// Enter confirms quitting only on Windows, and only while the quit dialog or the ratio
		// warning is open.
		if( Input.GetKeyDown( KeyCode.KeypadEnter ) || Input.GetKeyDown( KeyCode.Return ) ) {
			if( Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ) {
				if( confirmQuitCanvasM.enabled || invalidScreenAspectRatioCanvasM.enabled ) {
					QuitGame( );
				}
			}
		}

		// Only the first touch is tracked for scrolling.
		if( Input.touchCount > 0 && _localHighScoresShownM) {
			Touch touch = Input.touches[0];
			
			switch( touch.phase )
			{
				case TouchPhase.Began:
					Rect scoresPanel = new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_PANEL_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_PANEL_HEIGHT ) );
					// Touch positions have their origin at the bottom left, while GUI rectangles
					// have theirs at the top left, so y is flipped with Screen.height.
					if( scoresPanel.Contains( new Vector2( touch.position.x, Screen.height - touch.position.y ) ) ) {
						_canScrollHighScoresM = true;
					}
					break;
				case TouchPhase.Moved:
					if( _canScrollHighScoresM ) {
						// Aparently more accurate to use DeltaPosition / DeltaTime
						float deltaTimeFactor = Time.deltaTime / touch.deltaTime;
						if( ( deltaTimeFactor == 0 ) || float.IsNaN( deltaTimeFactor ) || float.IsInfinity( deltaTimeFactor ) ) {
							// but we still need something...
							deltaTimeFactor = 1;
						}
						// Only vertical movement is applied; horizontal scroll stays unchanged.
						_highScoreScrollPositionM.y += ( touch.deltaPosition * deltaTimeFactor ).y;
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					_canScrollHighScoresM = false;
					break;
			}
		}
	}
	
	void OnGUI( )
	{
		if( _localHighScoresShownM ) {
			// A fresh style is built on every OnGUI call from the assigned font and the shared
			// font size.
			GUIStyle labelStyle = new GUIStyle( GUIStyle.none );

			labelStyle.font = scoreFontM;
			labelStyle.fontSize = Common_StaticData.HighScoreReferences.HighScoreFontSize;
			labelStyle.alignment = TextAnchor.MiddleLeft;

			// area for scroll view
			_highScoreScrollPositionM = GUI.BeginScrollView( new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_PANEL_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_PANEL_HEIGHT ) ), // visible area
			                                                _highScoreScrollPositionM, // current values to display in visible area
			                                                new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_PANEL_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( _highScoresM.LocalLength * SCORE_LINE_HEIGHT ) ), // total area
			                                                GUIStyle.none,
			                                                GUIStyle.none ); // it's already transparent, don't slow things down

			// The scroll view content is LocalLength × 134 game units tall, so with 10 scores it
			// equals the 1340 panel height; more entries create scroll range. Row i sits at 580 +
			// i × 134, so i = 2 is drawn at 848 with the label "3".
			for( int i = 0 ; i < _highScoresM.LocalLength ; i++ ) {
				// index
				GUI.Label( new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD + i * SCORE_LINE_HEIGHT ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_INDEX_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_LINE_HEIGHT ) ), "" + ( i + 1 ), labelStyle );
				// player name
				GUI.Label( new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD + i * SCORE_LINE_HEIGHT ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_PLAYER_NAME_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_LINE_HEIGHT ) ), _highScoresM.GetLocalScore( i ).playerNameM, labelStyle );
				// value
				GUI.Label( new Rect( Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH + SCORE_PLAYER_NAME_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_TOP_LEFT_PANEL_Y_COORD + i * SCORE_LINE_HEIGHT ), Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord( SCORE_VALUE_WIDTH ), Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord( SCORE_LINE_HEIGHT ) ), "" + _highScoresM.GetLocalScore( i ).scoreM, labelStyle );
			}
			
			// Must pair with the BeginScrollView in the same OnGUI call.
			GUI.EndScrollView( );
		}
	}
	#endregion

	// interactions with other system components
	public void OnLoginStatusChanged( bool loggedIn, string loginMessage )
	{
		// The logged-in text inserts the user name from Common_OnlinePlay; the logged-out text
		// only adds the sign-in hint.
		if( loggedIn ) {
			loginBtnM.image.sprite = loginImageM;
			loginTextM.text = string.Format( Common_StaticData.MiscellaneousGameSettings.LOGGED_IN_MESSAGE_FORMAT, Common_OnlinePlay.Instance.UserName, LOGGED_IN_MESSAGE_SUFFIX );
		}
		else {
			loginBtnM.image.sprite = logoutImageM;
			loginTextM.text = string.Format( Common_StaticData.MiscellaneousGameSettings.LOGGED_OUT_MESSAGE_FORMAT, LOGGED_OUT_MESSAGE_SUFFIX );
		}
	}

	// interface triggers
	public void ToggleLogin( )
	{
		soundHandlerM.PlayClickSound( );
		// Only starts the login or logout. The sprite and text change later, when OnNewLoginStatus
		// calls OnLoginStatusChanged.
		if( Common_OnlinePlay.Instance.IsLoggedIn ) {
			Common_OnlinePlay.Instance.LogOut( );
		}
		else {
			Common_OnlinePlay.Instance.LogIn( false );
		}
	}

	// interactions with other system components
	private void ExitOnlinePlayUI( )
	{
		// When the online scores or achievements UI closes, the menu is reset through
		// CancelAction, which also plays the click sound.
		CancelAction( );
	}

	public void PrepLeaveScene( )
	{
		// Stopping by name has no effect on coroutines that have already finished, so this is safe
		// to call at any point.
		StopCoroutine( nameof( LazyAnalyticsInternal ) );
		StopCoroutine( nameof( LazyOnlineHighScoresInternal ) );
		StopCoroutine( nameof( LazyBannerAdsInternal ) );
		Common_AdManager.Instance.CleanBanner( );
		// Removes the three handlers added in Start so the online service stops calling this
		// component once the scene is left.
		Common_OnlinePlay.Instance.OnNewLoginStatus -= this.OnLoginStatusChanged;
		Common_OnlinePlay.Instance.OnHighScoresUIExit -= this.ExitOnlinePlayUI;
		Common_OnlinePlay.Instance.OnAchievementsUIExit -= this.ExitOnlinePlayUI;
	}

	// interface triggers
	public void CancelAction( )
	{
		// Shared by buttons, Escape handling and online UI exits. It hides every overlay, ends the
		// score drawing and re-enables all menu controls.
		soundHandlerM.PlayClickSound( );
		invalidScreenAspectRatioCanvasM.enabled = false;
		confirmQuitCanvasM.enabled = false;
		ammoStoreCanvasM.enabled = false;
		localHighScoresCanvasM.enabled = false;
		_localHighScoresShownM = false;
		SetMMButtonsEnabled( true );
	}
	
	public void NewGame( )
	{
		soundHandlerM.PlayClickSound( );
		// The coroutine waits SOUNDS_WAIT_S before loading the scene so the click sound can play.
		StartCoroutine( NewGameInternal( ) );
	}
	
	IEnumerator NewGameInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		PrepLeaveScene( );
		SceneManager.LoadScene( Common_StaticData.Levels.SINGLE_PLAYER );
	}

	public void ShowHowToPlay( )
	{
		soundHandlerM.PlayClickSound( );
		StartCoroutine( ShowHowToPlayInternal( ) );
	}
	
	IEnumerator ShowHowToPlayInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		PrepLeaveScene( );
		SceneManager.LoadScene( Common_StaticData.Levels.HOW_TO_PLAY );
	}
	
	public void ShowHighScores( )
	{
		soundHandlerM.PlayClickSound( );
		// When logged in, the online leaderboard is shown instead and the menu buttons stay
		// enabled; its exit event later runs CancelAction.
		if( Common_OnlinePlay.Instance.IsLoggedIn ) {
			Common_OnlinePlay.Instance.ShowOnlineHighScores( );
		}
		else {
			// The flag starts both the OnGUI drawing and touch scrolling; the canvas serves as the
			// backdrop.
			_localHighScoresShownM = true;
			invalidScreenAspectRatioCanvasM.enabled = false;
			confirmQuitCanvasM.enabled = false;
			ammoStoreCanvasM.enabled = false;
			localHighScoresCanvasM.enabled = true;
			SetMMButtonsEnabled( false );
		}
	}

	public void ResetHighScores( )
	{
		soundHandlerM.PlayClickSound( );
		// No redraw call is needed because OnGUI reads _highScoresM afresh each frame.
		_highScoresM.ResetLocalHighScores( );
	}

	public void ShowCredits( )
	{
		soundHandlerM.PlayClickSound( );
		StartCoroutine( ShowCreditsInternal( ) );
	}

	IEnumerator ShowCreditsInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		PrepLeaveScene( );
		SceneManager.LoadScene( Common_StaticData.Levels.CREDITS );
	}

	public void AskQuit( )
	{
		soundHandlerM.PlayClickSound( );
		invalidScreenAspectRatioCanvasM.enabled = false;
		confirmQuitCanvasM.enabled = true;
		ammoStoreCanvasM.enabled = false;
		localHighScoresCanvasM.enabled = false;
		// Escape and Enter in Update check confirmQuitCanvasM.enabled to decide whether to quit.
		SetMMButtonsEnabled( false );
	}

	private void ShowInvalidScreenAspectRatioMessage( )
	{
		soundHandlerM.PlayClickSound( );
		invalidScreenAspectRatioCanvasM.enabled = true;
		confirmQuitCanvasM.enabled = false;
		ammoStoreCanvasM.enabled = false;
		localHighScoresCanvasM.enabled = false;
		SetMMButtonsEnabled( false );
	}
	
	public void OpenAmmoStore( )
	{
		soundHandlerM.PlayClickSound( );
		invalidScreenAspectRatioCanvasM.enabled = false;
		confirmQuitCanvasM.enabled = false;
		ammoStoreCanvasM.enabled = true;
		localHighScoresCanvasM.enabled = false;
		SetMMButtonsEnabled( false );
	}
	
	/// <summary>
	/// Disabling a Button or Slider component stops it from reacting to input; the same list is
	/// toggled back by CancelAction.
	/// </summary>
	private void SetMMButtonsEnabled( bool newVal )
	{
		loginBtnM.enabled = newVal;
		newGameBtnM.enabled = newVal;
		howToPlayBtnM.enabled = newVal;
		creditsBtnM.enabled = newVal;
		ammoStoreBtnM.enabled = newVal;
		highScoresBtnM.enabled = newVal;
		achievementsBtnM.enabled = newVal;
		quitBtnM.enabled = newVal;
		soundsBtnM.enabled = newVal;
		soundsVolumeSliderM.enabled = newVal;
		shareBtnM.enabled = newVal;
		rateBtnM.enabled = newVal;
	}

	public void QuitGame( )
	{
		soundHandlerM.PlayClickSound( );
		StartCoroutine( QuitGameInternal( ) );
	}
	
	IEnumerator QuitGameInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		QuitGameInstantly( );
	}

	private void QuitGameInstantly( )
	{
		// Preferences are saved and the exit is logged before the handlers are removed and the
		// application quits.
		PlayerPrefs.Save( );
		Common_Analytics.Instance.AnalyticsExited( );
		PrepLeaveScene( );
		Application.Quit( );
	}

	public void ShareGame( )
	{
		soundHandlerM.PlayClickSound( );
		StartCoroutine( ShareGameInternal( ) );
	}
	
	IEnumerator ShareGameInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		Common_Analytics.Instance.AnalyticsShare( );
		// Builds an Android ACTION_SEND text intent through JNI, with the header as subject and
		// SHARE_BODY as text. It wraps the intent in a chooser and starts it from Unity's current
		// activity. The intent setters return the intent itself, so each returned wrapper is
		// disposed at once, and the remaining wrappers are disposed at the end.
		AndroidJavaClass intentClass = new AndroidJavaClass( "android.content.Intent" );
		AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" );
		intentObject.Call<AndroidJavaObject> ( "setAction" , intentClass.GetStatic<string> ( "ACTION_SEND" ) ).Dispose( );
		intentObject.Call<AndroidJavaObject> ( "setType" , "text/plain" ).Dispose( );
		intentObject.Call<AndroidJavaObject> ( "putExtra" , intentClass.GetStatic<string> ( "EXTRA_SUBJECT" ) , SHARE_HEADER ).Dispose( );
		intentObject.Call<AndroidJavaObject> ( "putExtra" , intentClass.GetStatic<string> ( "EXTRA_TEXT" ) , SHARE_BODY ).Dispose( );
		AndroidJavaClass unity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject> ( "createChooser", intentObject, "Share Via" );
		AndroidJavaObject currentActivity = unity.GetStatic < AndroidJavaObject > ( "currentActivity" );
		currentActivity.Call ( "startActivity", jChooser );
		currentActivity.Dispose( );
		jChooser.Dispose( );
		unity.Dispose( );
		intentObject.Dispose( );
		intentClass.Dispose( );
	}
	
	public void RateGame( )
	{
		soundHandlerM.PlayClickSound( );
		StartCoroutine( RateGameInternal( ) );
	}
	
	IEnumerator RateGameInternal( )
	{
		yield return new WaitForSeconds( Common_StaticData.SoundsReferences.SOUNDS_WAIT_S );
		// Logs the rating event, then opens the SHARE_BODY address with Application.OpenURL.
		Common_Analytics.Instance.AnalyticsRate( );
		Application.OpenURL( SHARE_BODY );
	}
}
