using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SP_TransitionHandler : MonoBehaviour {
	public Canvas			endPlayCanvasM, localHighScoresCanvasM;
	public Text 			endPlayTextM;
	public Button 			endPlayYesButtonM, endPlayNoButtonM;
	public Common_SoundsHandler soundHandlerM;
	public SP_GameManager	gameManagerM;
	public Font 			scoreFontM;

	public Button			soundsButtonM;
	public Slider 			soundsVolumeSliderM;
	public Button[] 		bulletTypesButtonsM;
	public Button 			fireButtonM, exitButtonM;

	public Sprite			loginSpriteM, logoutSpriteM;
	public Text				loginTextM;
	public Image			loginIconImageM;
	
	private bool _isGameOverM;
	private	Common_HighScores		_highScoresM = null;

	private bool			_localHighScoresShownM = false;
	
	private const string GAME_OVER_TEXT = "Game Over!\nYour score was {0}.\nGo back to the Main Menu?";
	private const string GAME_OVER_YES_BUTTON_TEXT = "Ok";
	private const string GAME_OVER_NO_BUTTON_TEXT = "Retry";
	
	private const string EXIT_TO_MAIN_MENU_TEXT = "Exit to main menu?\nYour score is {0}.";
	
	private bool			_canScrollHighScoresM = false;
	private Vector2			_highScoreScrollPositionM = Vector2.zero;
	private int 			_highScoreIndexM = 0;
	private string			_highScorePlayerNameM = Common_StaticData.HighScoreReferences.GENERIC_PLAYER_NAME;
	private TouchScreenKeyboard _keyboardM;

	private const int SCORE_TOP_LEFT_PANEL_X_COORD = 50;
	private const int SCORE_TOP_LEFT_PANEL_Y_COORD = 580;
	private const int SCORE_PANEL_WIDTH = 1340;
	private const int SCORE_PANEL_HEIGHT = 1340;
	private const int SCORE_LINE_HEIGHT = 134;
	private const int SCORE_INDEX_WIDTH = 134;
	private const int SCORE_PLAYER_NAME_WIDTH = 800;
	private const int SCORE_VALUE_WIDTH = 134;	
	private const int SCORE_MAX_PLAYER_NAME_LENGTH = 12;
	private const string SCORE_FOCUS_CONTROL_NAME = "SetPlayerName";

	private string _sceneNameToLoadAfterAd = Common_StaticData.Levels.MAIN_MENU;

	///////////////////////////////////////////////////////////////////////////
	private void Awake() {
	}
	
	///////////////////////////////////////////////////////////////////////////
	void Start() {
		endPlayCanvasM.enabled = false;
		localHighScoresCanvasM.enabled = false;
		
		_highScoresM = new Common_HighScores();
		
		AdsInit();		
		OnlinePlayStatusCheck();

		gameManagerM.OnGameOver += OnGameOver;

		Common_Analytics.Instance.AnalyticsEnterScreen("SinglePlayer");
		Common_Analytics.Instance.AnalyticsGameplayStarted();
	}	
	
	///////////////////////////////////////////////////////////////////////////	
	private void Update() {
		#if !UNITY_EDITOR
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (localHighScoresCanvasM.enabled) {
				ExitLocalHighScore();
			}
			else if (! endPlayCanvasM.enabled) {
				AskQuit();
			}			
			else if (_isGameOverM || Application.platform == RuntimePlatform.Android) {
				ExitToMainMenu();
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				CancelAction();
			}
		}
		#endif

		if ((Input.touchCount > 0) && _localHighScoresShownM) {
			Touch touch = Input.touches[0];
			
			if ((touch.phase == TouchPhase.Moved) && _canScrollHighScoresM) {
				float frameRateAdjustment = Time.deltaTime / touch.deltaTime;
				
				if ((frameRateAdjustment == 0.0f) || float.IsNaN(frameRateAdjustment) || float.IsInfinity(frameRateAdjustment)) {
					frameRateAdjustment = 1.0f;
				}
				
				_highScoreScrollPositionM.y += (touch.deltaPosition * frameRateAdjustment).y;
			}
			else if (touch.phase == TouchPhase.Began) {
				Rect topLeftPanelRect = new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
				                                 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD),
				                                 Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PANEL_WIDTH),
				                                 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_PANEL_HEIGHT));
				
				if (topLeftPanelRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
					_canScrollHighScoresM = true;
				}
			}
			else if ((touch.phase == TouchPhase.Canceled) || (touch.phase == TouchPhase.Ended)) {
				_canScrollHighScoresM = false;
			}
		}
	}	
	
	///////////////////////////////////////////////////////////////////////////	
	public void PrepInterstitial() {
		StartCoroutine(nameof(PrepInterstitialInternal));
	}
	
	///////////////////////////////////////////////////////////////////////////	
	private IEnumerator PrepInterstitialInternal() {
		// wait before asking 
		yield return new WaitForSeconds(Common_StaticData.AdsReferences.INTERSTITIAL_ADS_PREP_DELAY_S);	
		Common_AdManager.Instance.PrepInterstitial();
	}
	
	///////////////////////////////////////////////////////////////////////////	
	private void AdsCleanup() {
		StopCoroutine(nameof(PrepInterstitialInternal));
		Common_AdManager.Instance.CleanInterstitial();
		Common_AdManager.Instance.CleanBanner();
		Common_AdManager.Instance.OnInterstitialAdClosed -= HandleOnInterstitialAdClosed;
	}
	
	///////////////////////////////////////////////////////////////////////////
	private void AdsInit() {
		Common_AdManager.Instance.OnInterstitialAdClosed += HandleOnInterstitialAdClosed;
		
		PrepInterstitial();		
		Common_AdManager.Instance.PrepBanner(Common_AdManager.BannerAdsContextEnum.SINGLE_PLAYER);
	}

	///////////////////////////////////////////////////////////////////////////	
	public void AskQuit() {
		soundHandlerM.PlayClickSound();
		endPlayTextM.text = string.Format(EXIT_TO_MAIN_MENU_TEXT, gameManagerM.CurrentScore.scoreM);
		endPlayCanvasM.enabled = true;
		gameManagerM.Paused = true;
		
		SetSPButtonsEnabled(false);
	}

	///////////////////////////////////////////////////////////////////////////
	public void CancelAction() {
		soundHandlerM.PlayClickSound();
		if (! _isGameOverM) {
			endPlayCanvasM.enabled = false;
			SetSPButtonsEnabled(true);
			gameManagerM.Paused = false;
		}
		else {
			if (Common_OnlinePlay.Instance.IsLoggedIn) {
				ReportOnlineHighScore();
			}
			
			if (Common_AdManager.Instance.CanShowInterstitial) {
				_sceneNameToLoadAfterAd = Common_StaticData.Levels.SINGLE_PLAYER;
				Common_AdManager.Instance.ShowInterstitial();
			}
			else {
				StartCoroutine(ReloadSceneInternal());
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	private IEnumerator ReloadSceneInternal() {
		yield return new WaitForSeconds(Common_StaticData.SoundsReferences.SOUNDS_WAIT_S);
		
		PrepLeaveScene();		
		SceneManager.LoadScene(Common_StaticData.Levels.SINGLE_PLAYER);
	}
	
	///////////////////////////////////////////////////////////////////////////	
	private void LoadMainMenuOrShowAd() {
		if (Common_AdManager.Instance.CanShowInterstitial) {
			_sceneNameToLoadAfterAd = Common_StaticData.Levels.MAIN_MENU;
			Common_AdManager.Instance.ShowInterstitial();
		}
		else {
			LoadMainMenuScene();
		}
	}

	///////////////////////////////////////////////////////////////////////////
	public void ExitToMainMenu() {
		soundHandlerM.PlayClickSound();
		if (! Common_OnlinePlay.Instance.IsLoggedIn && ((_highScoresM.IsLocalHighScore(gameManagerM.CurrentScore) == Common_StaticData.HighScoreReferences.NO_HIGH_SCORE) || _isGameOverM)) {
			LoadMainMenuOrShowAd();
		}
		else {
			HandleHighScore();
		}
	}
	
	///////////////////////////////////////////////////////////////////////////	
	public void ExitLocalHighScore() {
		// Not allowed if on-line game.
		if (! Common_OnlinePlay.Instance.IsLoggedIn) {
			soundHandlerM.PlayClickSound();
			_localHighScoresShownM = false;
			endPlayCanvasM.enabled = false;
			localHighScoresCanvasM.enabled = false;
			
			_highScoresM.AddLocalHighScore(new Common_HighScores.Common_ScoreEntry(_highScorePlayerNameM, gameManagerM.CurrentScore.scoreM, gameManagerM.CurrentScore.playTimeM));
	
			if (_isGameOverM) {
				ShowGameOverNotification();
			}
			else {			
				LoadMainMenuOrShowAd();
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	public void OnGameOver() {
		soundHandlerM.PlayClickSound();
		_isGameOverM = true;
		gameManagerM.Paused = true;
		
		if (Common_OnlinePlay.Instance.IsLoggedIn || (_highScoresM.IsLocalHighScore(gameManagerM.CurrentScore) == Common_StaticData.HighScoreReferences.NO_HIGH_SCORE)) {
			ShowGameOverNotification();
		}
		else {
			HandleHighScore();
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	private void ShowGameOverNotification() {
		endPlayTextM.text = string.Format(GAME_OVER_TEXT, gameManagerM.CurrentScore.scoreM);
		endPlayNoButtonM.GetComponentInChildren<Text>().text = GAME_OVER_NO_BUTTON_TEXT;
		endPlayYesButtonM.GetComponentInChildren<Text>().text = GAME_OVER_YES_BUTTON_TEXT;
		endPlayCanvasM.enabled = true;
		localHighScoresCanvasM.enabled = false;
		
		SetSPButtonsEnabled(false);
	}

	///////////////////////////////////////////////////////////////////////////
	private void ReportOnlineHighScore() {
		if ((0 < gameManagerM.CurrentScore.scoreM) && Common_OnlinePlay.Instance.IsLoggedIn) {
			string additionalEntryInformation = "Play time: " + gameManagerM.CurrentScore.playTimeM;
			
			Common_OnlinePlay.Instance.ReportOnlineHighScore(gameManagerM.CurrentScore.scoreM, additionalEntryInformation);
			
			if (_highScoresM.IsLocalHighScore(gameManagerM.CurrentScore) != Common_StaticData.HighScoreReferences.NO_HIGH_SCORE) {
				_highScoresM.AddLocalHighScore(new Common_HighScores.Common_ScoreEntry(Common_OnlinePlay.Instance.UserName, gameManagerM.CurrentScore.scoreM, gameManagerM.CurrentScore.playTimeM));
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	private void HandleHighScore() {
		if (Common_OnlinePlay.Instance.IsLoggedIn) {
			ReportOnlineHighScore();
			LoadMainMenuOrShowAd();
		}
		else {
			_highScorePlayerNameM = Common_StaticData.PlayerPrefsSettings.GetStringPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_PREVIOUS_PLAYER_NAME_KEY_STRING, Common_StaticData.HighScoreReferences.GENERIC_PLAYER_NAME);
			_highScoreIndexM = _highScoresM.IsLocalHighScore(gameManagerM.CurrentScore);
			_highScoreScrollPositionM = new Vector2(0.0f, Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(_highScoreIndexM * SCORE_LINE_HEIGHT));
			_localHighScoresShownM = true;
			
			endPlayCanvasM.enabled = false;
			localHighScoresCanvasM.enabled = true;
			
			SetSPButtonsEnabled(false);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	private void SetSPButtonsEnabled(bool newVal) {
		soundsButtonM.enabled = newVal;
		soundsVolumeSliderM.enabled = newVal;
		
		foreach (Button button in bulletTypesButtonsM) {
			button.enabled = newVal;
		}
		
		fireButtonM.enabled = newVal;
		exitButtonM.enabled = newVal;
	}

	///////////////////////////////////////////////////////////////////////////
	public void OnlinePlayStatusCheck() {
		if (Common_OnlinePlay.Instance.IsLoggedIn) {
			loginIconImageM.GetComponent<Image>().sprite = loginSpriteM;
			loginTextM.text = string.Format(Common_StaticData.MiscellaneousGameSettings.LOGGED_IN_MESSAGE_FORMAT, Common_OnlinePlay.Instance.UserName, string.Empty);
		}
		else {
			loginIconImageM.GetComponent<Image>().sprite = logoutSpriteM;
			loginTextM.text = string.Format(Common_StaticData.MiscellaneousGameSettings.LOGGED_OUT_MESSAGE_FORMAT, string.Empty);
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	void OnGUI() {
		if (_localHighScoresShownM) {
			GUIStyle highScoreFontStyle = new GUIStyle(GUIStyle.none);
			
			highScoreFontStyle.font = scoreFontM;
			highScoreFontStyle.fontSize = Common_StaticData.HighScoreReferences.HighScoreFontSize;
			highScoreFontStyle.alignment = TextAnchor.MiddleLeft;

				_highScoreScrollPositionM = GUI.BeginScrollView(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
				                                                    Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD),
				                                                    Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PANEL_WIDTH),
				                                                    Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_PANEL_HEIGHT)),
				                                            _highScoreScrollPositionM,			                                           
				                                            new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
				         Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD),
				                                                    Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PANEL_WIDTH),
				                                                    Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(_highScoresM.LocalLength * SCORE_LINE_HEIGHT)),
				                                            GUIStyle.none,
				                                            GUIStyle.none);
				
			for (int i = 0 ; i < _highScoreIndexM ; i++) {
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (i * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_INDEX_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          string.Empty + (i + 1), highScoreFontStyle);
				
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (i * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PLAYER_NAME_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          _highScoresM.GetLocalScore(i).playerNameM, highScoreFontStyle);
				
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH + SCORE_PLAYER_NAME_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (i * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_VALUE_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          string.Empty + _highScoresM.GetLocalScore(i).scoreM, highScoreFontStyle);
			}
		
			GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
			                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (_highScoreIndexM * SCORE_LINE_HEIGHT)),
			                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_INDEX_WIDTH),
			                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
			          string.Empty + (_highScoreIndexM + 1), highScoreFontStyle);
			
			GUI.SetNextControlName(SCORE_FOCUS_CONTROL_NAME);
			_highScorePlayerNameM = GUI.TextField(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH),
			                                                    	 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (_highScoreIndexM * SCORE_LINE_HEIGHT)),
			                                                    	 Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PLAYER_NAME_WIDTH),
			                                                    	 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
			                                      _highScorePlayerNameM,
			                                      SCORE_MAX_PLAYER_NAME_LENGTH,
			                                      highScoreFontStyle);
			
			GUI.Box(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH),
			                 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (_highScoreIndexM * SCORE_LINE_HEIGHT)),
			                 Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PLAYER_NAME_WIDTH),
			                 Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
			        string.Empty);
			
			GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH + SCORE_PLAYER_NAME_WIDTH),
			                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + (_highScoreIndexM * SCORE_LINE_HEIGHT)),
			                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_VALUE_WIDTH),
			                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
			          string.Empty + gameManagerM.CurrentScore.scoreM, highScoreFontStyle);
			
			for (int i = _highScoreIndexM ; i < (_highScoresM.LocalLength - 1) ; i++) {
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + ((i + 1) * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_INDEX_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          string.Empty + (i + 2), highScoreFontStyle);
				
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + ((i + 1) * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_PLAYER_NAME_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          _highScoresM.GetLocalScore(i).playerNameM, highScoreFontStyle);
				
				GUI.Label(new Rect(Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_TOP_LEFT_PANEL_X_COORD + SCORE_INDEX_WIDTH + SCORE_PLAYER_NAME_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_TOP_LEFT_PANEL_Y_COORD + ((i + 1) * SCORE_LINE_HEIGHT)),
				                   Common_StaticData.MiscellaneousGameSizes.FromXCoordToScreenXCoord(SCORE_VALUE_WIDTH),
				                   Common_StaticData.MiscellaneousGameSizes.FromYCoordToScreenYCoord(SCORE_LINE_HEIGHT)),
				          string.Empty + _highScoresM.GetLocalScore(i).scoreM, highScoreFontStyle);
			}
			
			GUI.EndScrollView();
			
			GUI.FocusControl(SCORE_FOCUS_CONTROL_NAME);
				
	        if (TouchScreenKeyboard.isSupported) {
	            if (_keyboardM == null) { // Only open one
	                _keyboardM = TouchScreenKeyboard.Open(_highScorePlayerNameM);
	            }
	            else if (TouchScreenKeyboard.visible) {
	                _highScorePlayerNameM = _keyboardM.text;
	            }
	        }
		}
	}
	
	///////////////////////////////////////////////////////////////////////////	
	private void LoadMainMenuScene() {
		StartCoroutine(LoadMainMenuSceneInternal());
	}

	///////////////////////////////////////////////////////////////////////////
	private IEnumerator LoadMainMenuSceneInternal() {
		yield return new WaitForSeconds(Common_StaticData.SoundsReferences.SOUNDS_WAIT_S);
		
		PrepLeaveScene();
		SceneManager.LoadScene(Common_StaticData.Levels.MAIN_MENU);
	}
	
	///////////////////////////////////////////////////////////////////////////
	private void HandleOnInterstitialAdClosed(object sender, System.EventArgs args) {
		PrepLeaveScene();
		SceneManager.LoadScene(_sceneNameToLoadAfterAd);
	}
	
	///////////////////////////////////////////////////////////////////////////	
	private void PrepLeaveScene() {
		AdsCleanup();
		
		Common_HighScores.Common_ScoreEntry currentScore = gameManagerM.CurrentScore;
		
		Common_Analytics.Instance.AnalyticsGameplayEnded(currentScore.scoreM, currentScore.playTimeM);
	}	
}
