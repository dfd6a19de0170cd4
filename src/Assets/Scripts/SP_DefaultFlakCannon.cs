/*
 * Drives one flak cannon on a UI canvas. It owns a crosshair, three bullet images and one
 * explosion image, each created once from a prefab and parked at NO_COORDS while idle. A caller
 * aims with TakeAimAtLocalCoords. Fire then picks a bullet image, works out the landing time from
 * distance and speed, and records the target cell. Update moves the bullet along a straight line
 * and, on its first call after landing, raises OnImpact and shows the hit or miss explosion.
 * Aiming, flight and reload all compare against the play time passed to Update, so Update must run
 * each frame for the cannon to progress.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class SP_DefaultFlakCannon {
	/// <summary>
	/// Invoked once per shot from Update, after landing, with the one-element impact array.
	/// </summary>
	public SP_FlakBattery.ImpactNotify OnImpact = null;

	readonly GameObject _crosshairPrefabM = null;
	GameObject _crosshairM = null;
	RectTransform _crosshairRectTransformM = null;
	/// <summary>
	/// Shown while the cannon can be aimed; Fire swaps in the unavailable sprite, and Update
	/// restores this one after the shot lands.
	/// </summary>
	readonly Sprite _availableCrosshairSpriteM = null;
	readonly Sprite _unavailableCrosshairSpriteM = null;

	readonly GameObject _defaultBulletPrefabM = null;
	GameObject _defaultBulletM = null;
	RectTransform _defaultBulletRectTransformM = null;
	readonly GameObject _fastBulletPrefabM = null;
	GameObject _fastBulletM = null;
	RectTransform _fastBulletRectTransformM = null;
	readonly GameObject _HEBulletPrefabM = null;
	GameObject _HEBulletM = null;
	RectTransform _HEBulletRectTransformM = null;

	/// <summary>
	/// Parent of every image this cannon creates; each Init method moves its instance under it.
	/// </summary>
	GameObject _parentM = null;

	readonly GameObject _explosionPrefabM = null;
	GameObject _explosionM = null;
	RectTransform _explosionRectTransformM = null;
	/// <summary>
	/// Animator state played on the explosion image at each impact.
	/// </summary>
	readonly string _explosionAnimateStateNameM = null;
	readonly Sprite _hitExplosionSpriteM = null;
	readonly Sprite _missExplosionSpriteM = null;


	/// <summary>
	/// Refers to whichever of the three bullet transforms Fire chose; it is null before the first
	/// shot and again after each impact is handled.
	/// </summary>
	RectTransform _currentBulletRectTransformM = null;
	/// <summary>
	/// Start point of every flight; Update lerps from here to _currentBulletFinalLocalPositionM.
	/// </summary>
	readonly Vector3 _currentBulletInitialLocalPositionM = new Vector3(Common_StaticData.MiscellaneousGameSizes.INITIAL_BULLET_COORDS.x, Common_StaticData.MiscellaneousGameSizes.INITIAL_BULLET_COORDS.y, 0.0f);
	Vector3 _currentBulletFinalLocalPositionM = Vector3.zero;

	/// <summary>
	/// One-element buffer reused for every shot: Fire overwrites element 0, and Update hands this
	/// same array to OnImpact.
	/// </summary>
	SP_FlakBattery.FlakImpactStatus[] _currentImpacts = new SP_FlakBattery.FlakImpactStatus[1];

	Quaternion _bulletAndTrajectoryLocalRotationM = Quaternion.Euler(Vector3.zero);

	Vector2 _flakBatteryLocalCoordsM = Vector2.zero;
	Vector2 _aimLocalCoordsM = Vector2.zero;
	/// <summary>
	/// Stays NO_COORDS unless the three-argument TakeAimAtLocalCoords overload supplies grid
	/// coordinates.
	/// </summary>
	Vector2 _aimRadarScopeGridCoordsM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;

	bool _isAimedM = false;
	/// <summary>
	/// Latched true during flight so that Update runs the impact step exactly once, when IsFiring
	/// turns false.
	/// </summary>
	bool _wasFiringM = false;
	float _currentPlayTimeM = 0.0f;
	float _initialFirePlayTimeM = 0.0f;
	/// <summary>
	/// Starts just below zero so that IsFiring (current &lt;= final) is false at play time 0,
	/// before any shot.
	/// </summary>
	float _finalFirePlayTimeM = -0.01f;
	float _reloadPlayTimeM = 0.0f;

	Common_SoundsHandler _soundHandlerM = null;

	/// <summary>
	/// Copies prefabs, sprites, parent and sound handler out of init and instantiates every image
	/// at once, so all of them must be set before construction.
	/// </summary>
	public SP_DefaultFlakCannon(Vector2 flakBatteryLocalCoords, SP_FlakBattery.FlakBatteryInitParams init){
		_flakBatteryLocalCoordsM = flakBatteryLocalCoords;
		_crosshairPrefabM = init.crosshairPrefabM;
		_availableCrosshairSpriteM = init.availableCrosshairSpriteM;
		_unavailableCrosshairSpriteM = init.unavailableCrosshairSpriteM;
		_defaultBulletPrefabM = init.defaultBulletPrefabM;
		_fastBulletPrefabM = init.fastBulletPrefabM;
		_HEBulletPrefabM = init.HEBulletPrefabM;
		_parentM = init.flakCannonParentM;
		_explosionPrefabM = init.explosionPrefabM;
		_explosionAnimateStateNameM = init.explosionAnimateStateNameM;
		_hitExplosionSpriteM = init.hitExplosionSpriteM;
		_missExplosionSpriteM = init.missExplosionSpriteM;
		_soundHandlerM = init.soundHandlerM;
		InitPrefabs();
	}

	void InitPrefabs(){
		InitCrosshair();
		InitDefaultBullet();
		InitFastBullet();
		InitHEBullet();
		InitExplosion();
	}

	void InitCrosshair(){
		_crosshairM = GameObject.Instantiate(_crosshairPrefabM);
		_crosshairM.name = GetType().Name + ".crosshair_GeneratedImage";
		_crosshairM.GetComponent<Image>().sprite = _availableCrosshairSpriteM;
		_crosshairRectTransformM = _crosshairM.GetComponent<RectTransform>();
		_crosshairRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
		_crosshairRectTransformM.localScale = Vector3.one;
		_crosshairRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.CROSSHAIR_SIZE, Common_StaticData.MiscellaneousGameSizes.CROSSHAIR_SIZE);
		_crosshairRectTransformM.transform.SetParent(_parentM.transform);
	}

	void InitDefaultBullet(){
		_defaultBulletM = GameObject.Instantiate(_defaultBulletPrefabM);
		_defaultBulletM.name = GetType().Name + ".defaultBullet_GeneratedImage";
		_defaultBulletRectTransformM = _defaultBulletM.GetComponent<RectTransform>();
		_defaultBulletRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
		_defaultBulletRectTransformM.localScale = Vector3.one;
		_defaultBulletRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.DEFAULT_BULLET_X_SIZE, Common_StaticData.MiscellaneousGameSizes.DEFAULT_BULLET_Y_SIZE);
		_defaultBulletRectTransformM.transform.SetParent(_parentM.transform);
	}

	void InitFastBullet(){
		_fastBulletM = GameObject.Instantiate(_fastBulletPrefabM);
		_fastBulletM.name = GetType().Name + ".fastBullet_GeneratedImage";
		_fastBulletRectTransformM = _fastBulletM.GetComponent<RectTransform>();
		_fastBulletRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
		_fastBulletRectTransformM.localScale = Vector3.one;
		_fastBulletRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.DEFAULT_BULLET_X_SIZE, Common_StaticData.MiscellaneousGameSizes.DEFAULT_BULLET_Y_SIZE);
		_fastBulletRectTransformM.transform.SetParent(_parentM.transform);
	}

	void InitHEBullet(){
		_HEBulletM = GameObject.Instantiate(_HEBulletPrefabM);
		_HEBulletM.name = GetType().Name + ".HEBullet_GeneratedImage";
		_HEBulletRectTransformM = _HEBulletM.GetComponent<RectTransform>();
		_HEBulletRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
		_HEBulletRectTransformM.localScale = Vector3.one;
		_HEBulletRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.HE_BULLET_X_SIZE, Common_StaticData.MiscellaneousGameSizes.HE_BULLET_Y_SIZE);
		_HEBulletRectTransformM.transform.SetParent(_parentM.transform);
	}

	/// <summary>
	/// Unlike the bullets, the explosion starts at zero scale and stays invisible until an impact;
	/// Fire sets it back to zero scale for each shot.
	/// </summary>
	void InitExplosion(){
		_explosionM = GameObject.Instantiate(_explosionPrefabM);
		_explosionM.name = GetType().Name + ".explosion_GeneratedImage";
		_explosionRectTransformM = _explosionM.GetComponent<RectTransform>();
		_explosionRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
		_explosionRectTransformM.localScale = Vector3.zero;
		_explosionRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE, Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE);
		_explosionRectTransformM.transform.SetParent(_parentM.transform);
	}

	/// <summary>
	/// Aims without grid coordinates, so the impact later reports NO_COORDS as its cell.
	/// </summary>
	public void TakeAimAtLocalCoords(Vector2 localCoords, Quaternion bulletAndTrajectoryLocalRotation){
		TakeAimAtLocalCoords(localCoords, bulletAndTrajectoryLocalRotation, Common_StaticData.MiscellaneousGameSizes.NO_COORDS);
	}

	/// <summary>
	/// Ignored while a bullet is in flight, but allowed while only reloading, so a new target can
	/// be set before the cannon may fire again. It places the crosshair and stores the rotation
	/// that Fire later applies to the bullet.
	/// </summary>
	public void TakeAimAtLocalCoords(Vector2 localCoords, Quaternion bulletAndTrajectoryLocalRotation, Vector2 radarScopeGridCoords){
		if(!CanTakeAim){ return; }
		_aimLocalCoordsM = localCoords;
		_aimRadarScopeGridCoordsM = radarScopeGridCoords;
		Vector2 coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _crosshairM);
		_crosshairRectTransformM.localPosition = new Vector3(coords.x, coords.y, 0.0f);
		_crosshairRectTransformM.localScale = Vector3.one;
		_bulletAndTrajectoryLocalRotationM = bulletAndTrajectoryLocalRotation;
		_isAimedM = true;
	}

	/// <summary>
	/// Needs a prior aim and an expired reload. The shot consumes the aim, so every shot needs a
	/// new call to TakeAimAtLocalCoords.
	/// </summary>
	public void Fire(SP_FlakAmmoMagazine.BulletTypesEnum bulletType){
		if(!CanFire){ return; }
		_initialFirePlayTimeM = _currentPlayTimeM;
		_finalFirePlayTimeM = _currentPlayTimeM;
		_wasFiringM = true;
		// Reload is counted from the moment of firing and does not depend on flight time. With a 2
		// s reload and a 3 s flight, CanFire's reload check clears before the shell lands, but
		// CanTakeAim stays false until it lands.
		_reloadPlayTimeM = _currentPlayTimeM + Common_StaticData.MiscellaneousGameTimings.DEFAULT_FLAK_CANNON_RELOAD_TIME_S;
		_crosshairM.GetComponent<Image>().sprite = _unavailableCrosshairSpriteM;
		switch(bulletType){
			case SP_FlakAmmoMagazine.BulletTypesEnum.DEFAULT:
				_currentBulletRectTransformM = _defaultBulletRectTransformM;
				// Flight time is distance over speed. With the battery at (0,0), the aim at
				// (300,400) and a speed of 250 coords/s, the distance is 500 and the bullet lands
				// 2 s after firing.
				_finalFirePlayTimeM = _currentPlayTimeM + (Vector2.Distance(_aimLocalCoordsM, _flakBatteryLocalCoordsM) / Common_StaticData.MiscellaneousGameTimings.DEFAULT_FLAK_BULLET_SPEED_COORDS_PER_S);
				Vector2 coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _defaultBulletM);
				_currentBulletFinalLocalPositionM = new Vector3(coords.x, coords.y, 0.0f);
				// The impact targets the grid cell stored at aiming time. The explosion sits at
				// the aim point, one cell wide, held at zero scale until impact.
				_currentImpacts[0] = new SP_FlakBattery.FlakImpactStatus(_aimRadarScopeGridCoordsM, 1);
				coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _explosionM);
				_explosionRectTransformM.localPosition = new Vector3(coords.x, coords.y, 0.0f);
				_explosionRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE, Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE);
				_explosionRectTransformM.localScale = Vector3.zero;
			break;
			case SP_FlakAmmoMagazine.BulletTypesEnum.FAST:
				_currentBulletRectTransformM = _fastBulletRectTransformM;
				// FAST differs from DEFAULT only in its speed constant, so the same distance gives
				// a different flight time.
				_finalFirePlayTimeM = _currentPlayTimeM + (Vector2.Distance(_aimLocalCoordsM, _flakBatteryLocalCoordsM) / Common_StaticData.MiscellaneousGameTimings.FAST_FLAK_BULLET_SPEED_COORDS_PER_S);
				coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _fastBulletM);
				_currentBulletFinalLocalPositionM = new Vector3(coords.x, coords.y, 0.0f);
				_currentImpacts[0] = new SP_FlakBattery.FlakImpactStatus(_aimRadarScopeGridCoordsM, 1);
				coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _explosionM);
				_explosionRectTransformM.localPosition = new Vector3(coords.x, coords.y, 0.0f);
				_explosionRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE, Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE);
				_explosionRectTransformM.localScale = Vector3.zero;
			break;
			case SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES:
				_currentBulletRectTransformM = _HEBulletRectTransformM;
				// HE uses the default speed. It differs by passing 2 instead of 1 to the impact
				// status and by an explosion 2.5 cells wide.
				_finalFirePlayTimeM = _currentPlayTimeM + (Vector2.Distance(_aimLocalCoordsM, _flakBatteryLocalCoordsM) / Common_StaticData.MiscellaneousGameTimings.DEFAULT_FLAK_BULLET_SPEED_COORDS_PER_S);
				coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _HEBulletM);
				_currentBulletFinalLocalPositionM = new Vector3(coords.x, coords.y, 0.0f);
				_currentImpacts[0] = new SP_FlakBattery.FlakImpactStatus(_aimRadarScopeGridCoordsM, 2);
				coords = Common_StaticData.MiscellaneousGameSizes.GetPositionAtScreenCoordFullScreenParent(_aimLocalCoordsM, _explosionM);
				_explosionRectTransformM.localPosition = new Vector3(coords.x, coords.y, 0.0f);
				_explosionRectTransformM.sizeDelta = new Vector2(Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE * 2.5f, Common_StaticData.MiscellaneousGameSizes.RADAR_SCOPE_CELL_SIZE * 2.5f);
				_explosionRectTransformM.localScale = Vector3.zero;
			break;
			default:
			break;
		}
		// The rotation comes from the last aim and is applied to whichever bullet was chosen.
		_currentBulletRectTransformM.localRotation = _bulletAndTrajectoryLocalRotationM;
		_isAimedM = false;
	}

	public bool IsAimed{get{return _isAimedM;}}
	public bool CanTakeAim{get{return !IsFiring;}}
	/// <summary>
	/// The test is inclusive: on an Update whose time equals the landing time the bullet is still
	/// in flight, and the impact is handled on the next, later Update.
	/// </summary>
	public bool IsFiring{get{return _currentPlayTimeM <= _finalFirePlayTimeM;}}
	public bool CanFire{get{return IsAimed && !IsReloading;}}
	/// <summary>
	/// Also inclusive; with the initial reload time of 0, a new cannon counts as reloading at play
	/// time 0 until time moves past zero.
	/// </summary>
	public bool IsReloading{get{return _currentPlayTimeM <= _reloadPlayTimeM;}}

	public void Update(float playTime){
		// Stored first, because every state property below reads it.
		_currentPlayTimeM = playTime;
		if(IsFiring){
			_wasFiringM = true;
			// Fraction of the flight elapsed. Fired at t=2 with landing at t=5, a call at t=3.5
			// gives 1.5/3 = 0.5, placing the bullet halfway.
			float lerp = (_currentPlayTimeM - _initialFirePlayTimeM) / (_finalFirePlayTimeM - _initialFirePlayTimeM);
			// A zero-length flight gives 0/0; falling back to 1 puts the bullet directly on its
			// target.
			if(float.IsNaN(lerp) || float.IsInfinity(lerp)){ lerp = 1.0f; }
			_currentBulletRectTransformM.localPosition = Vector3.Lerp(_currentBulletInitialLocalPositionM, _currentBulletFinalLocalPositionM, lerp);
			_currentBulletRectTransformM.localScale = Vector3.one;
		}else if(_wasFiringM){
			_wasFiringM = false;
			_crosshairM.GetComponent<Image>().sprite = _availableCrosshairSpriteM;
			_crosshairRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
			_crosshairRectTransformM.localScale = Vector3.one;
			_currentBulletRectTransformM.localPosition = new Vector3(Common_StaticData.MiscellaneousGameSizes.NO_COORDS.x, Common_StaticData.MiscellaneousGameSizes.NO_COORDS.y, 0.0f);
			_currentBulletRectTransformM.localScale = Vector3.one;
			_currentBulletRectTransformM = null;
			_currentBulletFinalLocalPositionM = Vector3.zero;
			// The handler receives the array itself, so the Hit check below reads whatever element
			// 0 holds once the handler returns.
			if(OnImpact != null){ OnImpact(_currentImpacts); }
			if(_currentImpacts[0].Hit){
				_explosionM.GetComponent<Image>().sprite = _hitExplosionSpriteM;
				_soundHandlerM.PlayBulletHitExplosionSound();
			}else{
				_explosionM.GetComponent<Image>().sprite = _missExplosionSpriteM;
				_soundHandlerM.PlayBulletMissExplosionSound();
			}
			// Starts the named state on each impact, after the sprite matching hit or miss has
			// been set.
			_explosionM.GetComponent<Animator>().Play(_explosionAnimateStateNameM);
		}
	}
}
