/*
 * Runs one single-player round: each frame it advances play time, moves the radar sweep line back
 * and forth across the scope, and turns touch or mouse input into flak aiming and firing. It
 * creates the ammo magazine, flak battery and airplane squadron in Init and links them through
 * events. Impacts raise score and credits, and bombings cost lives. When lives reach zero it
 * raises OnGameOver and pauses itself, and the Paused setter saves progress. Only the first touch
 * is read, and a touch takes priority over the mouse.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Assertions;

public sealed class SP_GameManager : MonoBehaviour
{
    /// <summary>
    /// Direction the sweep line travels. Each completed sweep flips it, so the line alternates
    /// between the two scan-line objects.
    /// </summary>
    private enum RadarSweepDirectionEnum
    {
        LEFT,
        RIGHT
    }

    private const string FLAK_STATUS_STANDBY_TEXT = "Aim!";
    private const string FLAK_STATUS_AIMED_TEXT = "Aimed";
    private const string FLAK_STATUS_ROTATING_TEXT = "Aiming...";
    private const string FLAK_STATUS_READY_TO_FIRE_TEXT = "Fire!";
    private const string FLAK_STATUS_FIRING_TEXT = "Firing...";
    private const string FLAK_STATUS_RELOADING_TEXT = "Reloading...";

    public GameObject leftRadarSearchLineM;
    public GameObject rightRadarSearchLineM;

    public GameObject flakVizualizationPanelM;
    public Image flakBatteryImageM;
    public GameObject crosshairPrefabM;
    public Sprite availableCrosshairSpriteM;
    public Sprite unavailableCrosshairSpriteM;
    public GameObject defaultBulletPrefabM;
    public GameObject fastBulletPrefabM;
    public GameObject HEBulletPrefabM;
    public GameObject explosionPrefabM;
    public string explosionAnimateStateNameM;
    public Sprite hitExplosionSpriteM;
    public Sprite missExplosionSpriteM;

    public GameObject planeVizualizationPanelM;
    public GameObject defaultPlaneSilhouettePrefabM;
    public GameObject defaultPlaneSilhouetteShadow1PrefabM;
    public GameObject defaultPlaneSilhouetteShadow2PrefabM;

    public GameObject[] gameLivesIconsM;
    public Text gameScoreTextM;
    public Text gameCreditsTextM;
    public Button fireButtonM;
    public Button defaultFlakBulletsButtonM;
    public Button fastFlakBulletsButtonM;
    public Button HEFlakBulletsButtonM;
    public GameObject gameInfoPanelM;
    public string blinkGameInfoPanelAnimateStateNameM;

    public Common_SoundsHandler soundHandlerM;

    private readonly Color FLAK_STATUS_STANDBY_COLOR = Color.green;
    private readonly Color FLAK_STATUS_AIMED_COLOR = Color.white;
    private readonly Color FLAK_STATUS_ROTATING_COLOR = Color.yellow;
    private readonly Color FLAK_STATUS_READY_TO_FIRE_COLOR = Color.red;
    private readonly Color FLAK_STATUS_FIRING_COLOR = Color.yellow;
    private readonly Color FLAK_STATUS_RELOADING_COLOR = Color.yellow;

    /// <summary>
    /// Counts down in TargetBombed. IsGameOver becomes true at zero or below, and
    /// UpdateGameLivesIcons uses the difference from GAME_LIVES_NUM.
    /// </summary>
    private int _numLivesM = Common_StaticData.MiscellaneousGameSettings.GAME_LIVES_NUM;

    private bool _pausedM = false;
    private int _currentScoreM = 0;
    /// <summary>
    /// Accumulated unpaused time in seconds. It drives the double-tap window, is passed to the flak
    /// battery each frame, and goes into the high-score entry.
    /// </summary>
    private float _playTimeM = 0;
    /// <summary>
    /// Set to 0 while paused and reset to Time.time on resume, so time spent paused is not added to
    /// play time.
    /// </summary>
    private float _lastUpdateTimeM;

    private float _currentRadarSweepIntervalM;
    private float _currentRadarSweepTimeM;
    private GameObject _currentRadarSweepLineM;
    private RadarSweepDirectionEnum _currentRadarSweepDirectionM = RadarSweepDirectionEnum.RIGHT;
    private Vector3 _currentRadarSweepPositionStartM = Vector3.zero;
    private Vector3 _currentRadarSweepPositionStopM = Vector3.zero;
    /// <summary>
    /// Starts at -1 so the first valid column the sweep reaches differs from it and is reported to
    /// the squadron.
    /// </summary>
    private int _currentRadarSweepPositionM = -1;
    /// <summary>
    /// Click position in normalized coordinates, or NO_COORDS when there is no active click. It is
    /// rewritten every frame while a touch or button is held.
    /// </summary>
    private Vector2 _currentClickM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;
    private bool _currentClickInitiatedWithinRadarScopeM = false;
    /// <summary>
    /// Starts as NO_COORDS, so a first tap cannot count as the second half of a double tap unless
    /// the grid lookup also returns NO_COORDS.
    /// </summary>
    private Vector2 _previousClickRadarScopeGridCoordM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;

    private SP_FlakAmmoMagazine _flakAmmoMagazineM;
    private SP_FlakBattery _flakBatteryM;
    private SP_AirplaneSquadron _airplaneSquadronM;

    private float _previousClickEndTimeM;

    public delegate void GameOverNotify();
    public event GameOverNotify OnGameOver;

    void Awake()
    {
    }

	// Use this for initialization
	void Start ()
    {
        Init();
    }
	
	// Update is called once per frame
	void Update ()
    {
		// While paused nothing advances. The game-over branch below therefore runs only once,
		// because it sets Paused.
		if (!_pausedM)
        {
            if (IsGameOver)
            {
                if (OnGameOver != null)
                    OnGameOver();
                Paused = true;
                return;
            }

            float currentTime = Time.time;
            // Elapsed time since the previous frame. Abs guards against a negative difference.
            float lastInterval = Mathf.Abs(currentTime - _lastUpdateTimeM);

            _playTimeM += lastInterval;
            _currentRadarSweepTimeM += lastInterval;
            _lastUpdateTimeM = currentTime;

            // When a sweep's time exceeds its interval, a new sweep starts in the opposite
            // direction with time reset to 0. The squadron is told how many planes can be detected
            // at the current score level.
            if (_currentRadarSweepTimeM > _currentRadarSweepIntervalM)
            {
                InitRadarSweep(_currentRadarSweepDirectionM == RadarSweepDirectionEnum.RIGHT ? RadarSweepDirectionEnum.LEFT : RadarSweepDirectionEnum.RIGHT);
                _airplaneSquadronM.RadarSweepChange(Common_StaticData.MiscellaneousGameSettings.SimultaneouslyDetectedPlanesNum[ScoreDependentSettingsIndex]);
            }
            // Interpolates the line between start and stop by the fraction of the interval
            // elapsed. For example, 1.5 s into a 3 s sweep puts it halfway.
            _currentRadarSweepLineM.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(_currentRadarSweepPositionStartM, _currentRadarSweepPositionStopM, _currentRadarSweepTimeM / _currentRadarSweepIntervalM);
            int radarSweepCurrentPosition = RadarSweepPosition;
            // The squadron is notified only when the line enters a new column or leaves the grid
            // (-1), not on every frame.
            if (_currentRadarSweepPositionM != radarSweepCurrentPosition)
            {
                _currentRadarSweepPositionM = radarSweepCurrentPosition;
                _airplaneSquadronM.RadarSweepNewPosition(_currentRadarSweepPositionM);
            }

            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                Vector2 pos = t.position;
                // Y is flipped so it runs negative downward. A normalized y equal to SCREEN_Y_SIZE
                // maps to 0 and a normalized y of 0 maps to -SCREEN_Y_SIZE.
                _currentClickM = new Vector2(Common_StaticData.MiscellaneousGameSizes.FromScreenXCoordToNormalizedXCoord(pos.x), -1 * (Common_StaticData.MiscellaneousGameSizes.SCREEN_Y_SIZE - Common_StaticData.MiscellaneousGameSizes.FromScreenYCoordToNormalizedYCoord(pos.y)));
                // Stationary and Canceled phases are ignored, so a canceled touch never reaches
                // ClickEnd.
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        ClickInit();
                        break;
                    case TouchPhase.Moved:
                        ClickUpdate();
                        break;
                    case TouchPhase.Ended:
                        ClickEnd();
                        break;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 pos = Input.mousePosition;
                _currentClickM = new Vector2(Common_StaticData.MiscellaneousGameSizes.FromScreenXCoordToNormalizedXCoord(pos.x), -1 * (Common_StaticData.MiscellaneousGameSizes.SCREEN_Y_SIZE - Common_StaticData.MiscellaneousGameSizes.FromScreenYCoordToNormalizedYCoord(pos.y)));
                // GetMouseButton is also true on the press frame, so GetMouseButtonDown is what
                // separates the start of a drag from its continuation.
                if (Input.GetMouseButtonDown(0))
                {
                    ClickInit();
                }
                else
                {
                    ClickUpdate();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                ClickEnd();
            }

            // The battery is updated after input handling, so any aim or fire issued this frame is
            // seen in the same update.
            _flakBatteryM.Update(_playTimeM);
        }
	}

    /// <summary>
    /// Remembers whether the press started inside the radar scope. Only such presses aim the
    /// battery on move and release, so drags begun elsewhere, such as over buttons, are ignored.
    /// </summary>
    private void ClickInit()
    {
        _currentClickInitiatedWithinRadarScopeM = CurrentClickIsWithinRadarScope;
        if (_currentClickInitiatedWithinRadarScopeM)
        {
            // Aims at the clamped click position continuously, before it is snapped to a grid
            // cell.
            _flakBatteryM.TakeAimAtLocalCoords(Common_StaticData.MiscellaneousGameSizes.GetLocalPositionAtScreenCoordFullScreenParent(CurrentNormalizedClick));
        }
    }

    private void ClickUpdate()
    {
        if (_currentClickInitiatedWithinRadarScopeM)
        {
            _flakBatteryM.TakeAimAtLocalCoords(Common_StaticData.MiscellaneousGameSizes.GetLocalPositionAtScreenCoordFullScreenParent(CurrentNormalizedClick));
        }
        else
        {
            // A drag that began outside the scope keeps no click position.
            _currentClickM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;
        }
    }

    private void ClickEnd()
    {
        if (_currentClickInitiatedWithinRadarScopeM)
        {
            // Snaps the release point to a grid cell. If the release is outside the scope, the
            // clamped normalized click is used to find the cell instead.
            Vector2 newAimRadarScopeCoords = CurrentClickRadarScopeGridCoord;
            if (!CurrentClickIsWithinRadarScope)
                newAimRadarScopeCoords = ClickRadarScopeGridCoord(CurrentNormalizedClick);

            _flakBatteryM.TakeAimAtLocalCoords(Common_StaticData.MiscellaneousGameSizes.GetLocalPositionAtScreenCoordFullScreenParent(GetCenterOfGridCell(newAimRadarScopeCoords)), newAimRadarScopeCoords);

            // A release on the same cell as the previous in-scope release, within
            // CLICK_INTERVAL_FOR_TAP_S of play time, counts as a double tap and fires.
            if ((_previousClickRadarScopeGridCoordM == newAimRadarScopeCoords) && (Common_StaticData.MiscellaneousGameTimings.CLICK_INTERVAL_FOR_TAP_S >= Mathf.Abs(_playTimeM - _previousClickEndTimeM)))
            {
                _flakBatteryM.Fire();
            }

            _previousClickRadarScopeGridCoordM = newAimRadarScopeCoords;
            _previousClickEndTimeM = _playTimeM;

            _currentClickInitiatedWithinRadarScopeM = false;
        }
        _currentClickM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;
    }

    /// <summary>
    /// Order matters. The sweep must be set up before the first Update reads
    /// _currentRadarSweepLineM, the magazine must exist before the battery that takes it, and the
    /// event handlers must be attached before InitFlakBulletsButtons reads quantities.
    /// </summary>
    private void Init()
    {
        InitRadarSweep(RadarSweepDirectionEnum.RIGHT);
        _lastUpdateTimeM = Time.time;

        _flakAmmoMagazineM = new SP_FlakAmmoMagazine();
        _flakAmmoMagazineM.OnAmmoQtyUpdate += UpdateFlakBulletsButtonAtQtyChange;
        _flakAmmoMagazineM.OnCurrentBulletTypeChanged += UpdateFlakBulletsButtonAtTypeChange;
        _flakBatteryM = new SP_FlakBattery(new SP_FlakBattery.FlakBatteryInitParams(_flakAmmoMagazineM, flakBatteryImageM, crosshairPrefabM, availableCrosshairSpriteM, unavailableCrosshairSpriteM, defaultBulletPrefabM, fastBulletPrefabM, HEBulletPrefabM, flakVizualizationPanelM, explosionPrefabM, explosionAnimateStateNameM, hitExplosionSpriteM, missExplosionSpriteM, soundHandlerM));
        _flakBatteryM.OnImpact += CheckImpact;
        _flakBatteryM.OnStatusChanged += FlakBatteryStatusChange;

        _airplaneSquadronM = new SP_AirplaneSquadron(new SP_AirplaneSquadron.AirplaneSquadronInitParams( planeVizualizationPanelM, defaultPlaneSilhouettePrefabM, defaultPlaneSilhouetteShadow1PrefabM, defaultPlaneSilhouetteShadow2PrefabM));
        _airplaneSquadronM.OnInquireLocalPosition += InquireLocalCoords;
        _airplaneSquadronM.OnTargetBombed += TargetBombed;
        _airplaneSquadronM.RadarSweepChange(Common_StaticData.MiscellaneousGameSettings.SimultaneouslyDetectedPlanesNum[ScoreDependentSettingsIndex]);

        // Score and flawless-kill achievement values start each game at zero.
        Common_OnlinePlay.Instance.ScoreAchievement = 0;
        Common_OnlinePlay.Instance.FlawlessKillsAchievement = 0;

        UpdateGameScoreText();
        UpdateGameLivesIcons();

        InitFlakBulletsButtons();
    }

    /// <summary>
    /// Walks ScoreLevels from the highest entry down until it finds one not above the current
    /// score, which assumes the levels are in ascending order. For example, with levels {0, 100,
    /// 500} and a score of 250, index 2 fails (250 &lt; 500) and index 1 stops, giving 1.
    /// </summary>
    private int ScoreDependentSettingsIndex
    {
        get
        {
            int index = Common_StaticData.MiscellaneousGameSettings.ScoreLevels.Length - 1;
            while (_currentScoreM < Common_StaticData.MiscellaneousGameSettings.ScoreLevels[index])
            {
                --index;
            }
            return index;
        }
    }

    private float RadarSweepInterval
    {
        get
        {
            return Common_StaticData.MiscellaneousGameSettings.RadarSweepIntervalS[ScoreDependentSettingsIndex];
        }
    }

    /// <summary>
    /// Fixes the interval for the whole sweep at the current score level. The start and stop x
    /// coordinates swap with direction, while y stays at RADAR_SCAN_LINE_Y_COORD.
    /// </summary>
    private void InitRadarSweep(RadarSweepDirectionEnum direction)
    {
        _currentRadarSweepDirectionM = direction;
        _currentRadarSweepIntervalM = RadarSweepInterval;
        _currentRadarSweepTimeM = 0;
        _currentRadarSweepLineM = (_currentRadarSweepDirectionM == RadarSweepDirectionEnum.RIGHT) ?  rightRadarSearchLineM : leftRadarSearchLineM;
        _currentRadarSweepPositionStartM = new Vector3((_currentRadarSweepDirectionM == RadarSweepDirectionEnum.RIGHT) ? Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_LEFT_X_COORD : Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_RIGHT_X_COORD, Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_Y_COORD);
        _currentRadarSweepPositionStopM = new Vector3((_currentRadarSweepDirectionM == RadarSweepDirectionEnum.RIGHT) ? Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_RIGHT_X_COORD : Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_LEFT_X_COORD, Common_StaticData.MiscellaneousGameSizes.RADAR_SCAN_LINE_Y_COORD);
    }

    private int RadarSweepPosition
    {
        get
        {
            // The x position is truncated to an int and divided by the cell size. Integer division
            // truncates toward zero, so small negative x would also give column 0, and the 0 <=
            // pos check is what sends those to -1.
            int pos = (int)_currentRadarSweepLineM.GetComponent<RectTransform>().anchoredPosition.x;
            int result = pos / Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE;
            // For example, with a cell size of 100, x = 250 gives column 2. x = -30, or a column
            // at or beyond RADAR_SCOPE_CELLS_NUM_COLUMNS, gives -1.
            return ((0 <= pos) && (Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELLS_NUM_COLUMNS > result)) ? result : -1;
        }
    }

    /// <summary>
    /// Clamps the click into fixed x and y bounds, with the x limits measured in from both screen
    /// edges. NO_COORDS passes through unclamped.
    /// </summary>
    private Vector2 CurrentNormalizedClick
    {
        get
        {
            if (Common_StaticData.MiscellaneousGameSizes.NO_COORDS == _currentClickM) return Common_StaticData.MiscellaneousGameSizes.NO_COORDS;
            return new Vector2((48f > _currentClickM.x) ? 48f : (Common_StaticData.MiscellaneousGameSizes.SCREEN_X_SIZE - 48 < _currentClickM.x) ? Common_StaticData.MiscellaneousGameSizes.SCREEN_X_SIZE - 48 : _currentClickM.x, (-2192f > _currentClickM.y) ? -2192f : (-368f < _currentClickM.y) ? -368f : _currentClickM.y);
        }
    }

    private Vector2 CurrentClick
    {
        get
        {
            return _currentClickM;
        }
    }

    private bool CurrentClickIsWithinRadarScope
    {
        get
        {
            return ClickIsWithinRadarScope(CurrentClick);
        }
    }

    /// <summary>
    /// Inclusive bounds: the full screen width, and y between CLICK_MIN_Y_COORD and
    /// CLICK_MAX_Y_COORD.
    /// </summary>
    private bool ClickIsWithinRadarScope(Vector2 click)
    {
        return (0 <= click.x) && (Common_StaticData.MiscellaneousGameSizes.SCREEN_X_SIZE >= click.x)
            && (Common_StaticData.MiscellaneousGameSizes.CLICK_MIN_Y_COORD <= click.y) && (Common_StaticData.MiscellaneousGameSizes.CLICK_MAX_Y_COORD >= click.y);
    }

    private Vector2 CurrentClickRadarScopeGridCoord
    {
        get
        {
            return ClickRadarScopeGridCoord(CurrentClick);
        }
    }

    /// <summary>
    /// The column is x divided by the cell size, truncated. The row counts down from
    /// RADAR_SCOPE_CELLS_NUM_ROWS by the click's height above CLICK_MIN_Y_COORD, so higher clicks
    /// get lower rows. For example, with 5 rows, a cell size of 100 and a click 250 above the
    /// minimum, 5 - 2.5 = 2.5, which truncates to row 2.
    /// </summary>
    private Vector2 ClickRadarScopeGridCoord(Vector2 click)
    {
        if (!ClickIsWithinRadarScope(click))
            return Common_StaticData.MiscellaneousGameSizes.NO_COORDS;

        return new Vector2((int)(click.x / Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE), (int)(Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELLS_NUM_ROWS - (click.y - Common_StaticData.MiscellaneousGameSizes.CLICK_MIN_Y_COORD) / Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE));
    }

    /// <summary>
    /// Reverses the grid mapping into normalized coordinates: x grows with the column, and y goes
    /// more negative with the row, plus fixed offsets. Cell (2, 1) gives x = 2·size + 48.
    /// </summary>
    private Vector2 GetCenterOfGridCell(Vector2 gridCoords)
    {
        return new Vector2((gridCoords.x * Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE) + 48f, (-1 * gridCoords.y * Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE) - 48f - 320f);
    }

    public bool Paused
    {
        get
        {
            return _pausedM;
        }
        set
        {
            // Only real transitions act, so setting the same value twice neither saves twice nor
            // double-counts time.
            if (_pausedM != value)
            {
                _pausedM = value;
                if (_pausedM)
                {
                    // Adds the time since the last Update before the pause. _pausedM is already
                    // true here, so the SaveProgress call below passes its Paused check.
                    _playTimeM += Time.time - _lastUpdateTimeM;
                    _lastUpdateTimeM = 0;
                    SaveProgress();
                }
                else
                {
                    _lastUpdateTimeM = Time.time;
                    // Refreshes the bullet buttons, since quantities may have changed while
                    // paused.
                    InitFlakBulletsButtons();
                }
            }
        }
    }

    public bool IsGameOver
    {
        get
        {
            return 0 >= _numLivesM;
        }
    }

    /// <summary>
    /// Each impact is scored by the squadron, and its token is added both to the score and as
    /// magazine credits. For example, a previous score of 10 with impacts worth 3 and 2 gives 15,
    /// and the flawless streak grows by 5. A volley that scores nothing resets the streak to 0.
    /// </summary>
    private void CheckImpact(SP_FlakBattery.FlakImpactStatus [] impacts)
    {
        if (null != impacts)
        {
            int prevScore = _currentScoreM;
            foreach (SP_FlakBattery.FlakImpactStatus impact in impacts)
            {
                int gameScoreToken = _airplaneSquadronM.CheckImpact(impact);
                _currentScoreM += gameScoreToken;
                _flakAmmoMagazineM.AddCredits(gameScoreToken);
            }
            if (prevScore != _currentScoreM)
            {
                UpdateGameScoreText();
                Common_OnlinePlay.Instance.ScoreAchievement = _currentScoreM;
                Common_OnlinePlay.Instance.FlawlessKillsAchievement += (_currentScoreM - prevScore);
            }
            else
            {
                Common_OnlinePlay.Instance.FlawlessKillsAchievement = 0;
            }
        }
    }

    /// <summary>
    /// Answers the squadron's request through the passed object. Grid coordinates outside the
    /// columns or rows mark the pair incompatible and leave LocalPosition as it was. Valid ones get
    /// the local position of the cell center.
    /// </summary>
    private void InquireLocalCoords(SP_AirplaneSquadron.RadarScopeAndLocalPositionPair radarScopeGridCoords)
    {
        if ((radarScopeGridCoords.RadarScopeGridCoords.x < 0) || (radarScopeGridCoords.RadarScopeGridCoords.x >= Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELLS_NUM_COLUMNS) || (radarScopeGridCoords.RadarScopeGridCoords.y < 0) || (radarScopeGridCoords.RadarScopeGridCoords.y >= Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELLS_NUM_ROWS))
        {
            radarScopeGridCoords.CompatiblePair = false;
        }
        else
        {
            radarScopeGridCoords.LocalPosition = Common_StaticData.MiscellaneousGameSizes.GetLocalPositionAtScreenCoordFullScreenParent(GetCenterOfGridCell(radarScopeGridCoords.RadarScopeGridCoords));
            radarScopeGridCoords.CompatiblePair = true;
        }
    }

    private void TargetBombed()
    {
        // Game over is not checked here. The next Update sees IsGameOver once lives reach zero.
        --_numLivesM;
        UpdateGameLivesIcons();
        gameInfoPanelM.GetComponent<Animator>().Play(blinkGameInfoPanelAnimateStateNameM);
        soundHandlerM.PlayAircraftBombingSound();
    }

    private void UpdateGameScoreText()
    {
        // Credits are refreshed together with the score, because CheckImpact adds credits whenever
        // score changes.
        gameScoreTextM.text = string.Empty + _currentScoreM + "x";
        gameCreditsTextM.text = string.Empty + _flakAmmoMagazineM.Credits + "x";
    }

    private void UpdateGameLivesIcons()
    {
        // Hides the first (GAME_LIVES_NUM − lives) icons by scaling them to zero, and never
        // restores any. For example, with 3 total lives and 1 left, icons 0 and 1 are hidden.
        for (int i = 0; i < (Common_StaticData.MiscellaneousGameSettings.GAME_LIVES_NUM - _numLivesM); ++i)
        {
            gameLivesIconsM[i].transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// The status is a bit set. Flags are tested in a fixed priority, so STANDBY wins over
    /// ROTATING, and so on, with AIMED last. If no tested flag is set, the button keeps its
    /// previous state.
    /// </summary>
    private void FlakBatteryStatusChange(uint status)
    {
        if (SP_FlakBattery.Status.STANDBY == (status & SP_FlakBattery.Status.STANDBY))
        {
            SetFireButtonTextAndColor(FLAK_STATUS_STANDBY_TEXT, FLAK_STATUS_STANDBY_COLOR, false);
        }
        else if (SP_FlakBattery.Status.ROTATING == (status & SP_FlakBattery.Status.ROTATING))
        {
            SetFireButtonTextAndColor(FLAK_STATUS_ROTATING_TEXT, FLAK_STATUS_ROTATING_COLOR, false);
        }
        else if (SP_FlakBattery.Status.READY_TO_FIRE == (status & SP_FlakBattery.Status.READY_TO_FIRE))
        {
            // READY_TO_FIRE is the only status that enables the fire button.
            SetFireButtonTextAndColor(FLAK_STATUS_READY_TO_FIRE_TEXT, FLAK_STATUS_READY_TO_FIRE_COLOR, true);
        }
        else if (SP_FlakBattery.Status.FIRING == (status & SP_FlakBattery.Status.FIRING))
        {
            SetFireButtonTextAndColor(FLAK_STATUS_FIRING_TEXT, FLAK_STATUS_FIRING_COLOR, false);
        }
        else if (SP_FlakBattery.Status.RELOADING == (status & SP_FlakBattery.Status.RELOADING))
        {
            SetFireButtonTextAndColor(FLAK_STATUS_RELOADING_TEXT, FLAK_STATUS_RELOADING_COLOR, false);
        }
        else if (SP_FlakBattery.Status.AIMED == (status & SP_FlakBattery.Status.AIMED))
        {
            SetFireButtonTextAndColor(FLAK_STATUS_AIMED_TEXT, FLAK_STATUS_AIMED_COLOR, false);
        }

    }

    private void SetFireButtonTextAndColor(string text, Color color, bool enable)
    {
        fireButtonM.GetComponent<Image>().color = color;
        fireButtonM.GetComponentInChildren<Text>().text = text;
        // Disabling the Button component stops clicks but leaves the button drawn with the given
        // color and text.
        fireButtonM.enabled = enable;
    }

    public void TryFire()
    {
        // Fire is requested when the battery can fire now or reports it can fire later on.
        if (_flakBatteryM.CanFire || _flakBatteryM.CanFireLaterOn)
        {
            _flakBatteryM.Fire();
        }
    }

    public void SaveProgress()
    {
        // Magazine progress is saved only while paused. The Paused setter calls this when pausing,
        // and external callers are ignored while the game runs.
        if (Paused)
        {
            _flakAmmoMagazineM.SaveProgress();
        }
    }

    public void SelectDefaultFlakBullets()
    {
        soundHandlerM.PlayClickSound();
        // Button colors follow through UpdateFlakBulletsButtonAtTypeChange when the magazine
        // raises its type-changed event.
        _flakAmmoMagazineM.CurrentBulletsType = SP_FlakAmmoMagazine.BulletTypesEnum.DEFAULT;
    }

    public void SelectFastFlakBullets()
    {
        soundHandlerM.PlayClickSound();
        _flakAmmoMagazineM.CurrentBulletsType = SP_FlakAmmoMagazine.BulletTypesEnum.FAST;
    }

    public void SelectHEFlakBullets()
    {
        soundHandlerM.PlayClickSound();
        _flakAmmoMagazineM.CurrentBulletsType = SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES;
    }

    /// <summary>
    /// Default bullets have no quantity text, so only the fast and high-explosive buttons are
    /// refreshed from the current counts before the selection colors are reapplied.
    /// </summary>
    private void InitFlakBulletsButtons()
    {
        UpdateFlakBulletsButtonAtQtyChange(new SP_FlakAmmoMagazine.AmmoQtyUpdate(SP_FlakAmmoMagazine.BulletTypesEnum.FAST, _flakAmmoMagazineM.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.FAST), SP_FlakAmmoMagazine.AmmoQtyUpdate.CREDIT_INFO_NOT_INCLUDED));
        UpdateFlakBulletsButtonAtQtyChange(new SP_FlakAmmoMagazine.AmmoQtyUpdate(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES, _flakAmmoMagazineM.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES), SP_FlakAmmoMagazine.AmmoQtyUpdate.CREDIT_INFO_NOT_INCLUDED));
        UpdateFlakBulletsButtonAtTypeChange();
    }

    private void UpdateFlakBulletsButtonAtQtyChange(SP_FlakAmmoMagazine.AmmoQtyUpdate newQty)
    {
        if (SP_FlakAmmoMagazine.BulletTypesEnum.FAST == newQty.typeM)
        {
            // At zero or below, the button is disabled and grayed. Nothing here re-enables it if
            // the quantity later rises.
            if (0 >= newQty.qtyM)
            {
                fastFlakBulletsButtonM.enabled = false;
                fastFlakBulletsButtonM.GetComponent<Image>().color = Color.gray;
            }

            fastFlakBulletsButtonM.GetComponentInChildren<Text>().text = string.Empty + newQty.qtyM + "x\nHigh Speed";
        }
        else if (SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES == newQty.typeM)
        {
            if (0 >= newQty.qtyM)
            {
                HEFlakBulletsButtonM.enabled = false;
                HEFlakBulletsButtonM.GetComponent<Image>().color = Color.gray;
            }

            HEFlakBulletsButtonM.GetComponentInChildren<Text>().text = string.Empty + newQty.qtyM + "x\nHigh Explosives";
        }

    }

    /// <summary>
    /// The selected type's button turns dark red and the others dark green. A disabled fast or
    /// high-explosive button keeps its gray rather than turning green. The default button is always
    /// recolored.
    /// </summary>
    private void UpdateFlakBulletsButtonAtTypeChange()
    {
        if (SP_FlakAmmoMagazine.BulletTypesEnum.DEFAULT == _flakAmmoMagazineM.CurrentBulletsType)
        {
            defaultFlakBulletsButtonM.GetComponent<Image>().color = new Color(0.8f, 0, 0);
        }
        else
        {
            defaultFlakBulletsButtonM.GetComponent<Image>().color = new Color(0, 0.8f, 0);
        }

        if (SP_FlakAmmoMagazine.BulletTypesEnum.FAST == _flakAmmoMagazineM.CurrentBulletsType)
        {
            fastFlakBulletsButtonM.GetComponent<Image>().color = new Color(0.8f, 0, 0);
        }
        else if (fastFlakBulletsButtonM.enabled)
        {
            fastFlakBulletsButtonM.GetComponent<Image>().color = new Color(0, 0.8f, 0);
        }

        if (SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES == _flakAmmoMagazineM.CurrentBulletsType)
        {
            HEFlakBulletsButtonM.GetComponent<Image>().color = new Color(0.8f, 0, 0);
        }
        else if (HEFlakBulletsButtonM.enabled)
        {
            HEFlakBulletsButtonM.GetComponent<Image>().color = new Color(0, 0.8f, 0);
        }
    }

    public Common_HighScores.Common_ScoreEntry CurrentScore
    {
        get
        {
            // Uses the last stored player name, falling back to the generic name, together with
            // the current score and accumulated play time.
            return new Common_HighScores.Common_ScoreEntry(Common_StaticData.PlayerPrefsSettings.GetStringPlayerPrefs(Common_StaticData.PlayerPrefsSettings.HS_PREVIOUS_PLAYER_NAME_KEY_STRING, Common_StaticData.HighScoreReferences.GENERIC_PLAYER_NAME), _currentScoreM, _playTimeM);
        }
    }
}
