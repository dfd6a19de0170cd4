/*
 * Drives one UI flak turret: it turns the battery image toward an aim point over time, passes
 * aiming and firing to an SP_DefaultFlakCannon, and draws bullets from an SP_FlakAmmoMagazine.
 * Callers aim with TakeAimAtLocalCoords and may call Fire before the turn ends, in which case the
 * shot is held and released later by Update. Update must run each frame with the play time so the
 * rotation advances, the cannon updates and status changes are reported. Impacts from the cannon
 * are re-raised through OnImpact, and the combined state is published as bit flags through
 * OnStatusChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class SP_FlakBattery
{
    /// <summary>
    /// Bundles every reference the battery and its cannon need; the battery keeps only the
    /// magazine, image and sound handler, and passes the whole struct on to the cannon.
    /// </summary>
    public struct FlakBatteryInitParams
    {
        public readonly SP_FlakAmmoMagazine ammoMagazineM;
        public readonly Image flakBatteryImageM;
        public readonly GameObject crosshairPrefabM;
        public readonly Sprite availableCrosshairSpriteM;
        public readonly Sprite unavailableCrosshairSpriteM;
        public readonly GameObject defaultBulletPrefabM;
        public readonly GameObject fastBulletPrefabM;
        public readonly GameObject HEBulletPrefabM;
        public readonly GameObject flakCannonParentM;
        public readonly GameObject explosionPrefabM;
        public readonly String explosionAnimateStateNameM;
        public readonly Sprite hitExplosionSpriteM;
        public readonly Sprite missExplosionSpriteM;
        public readonly Common_SoundsHandler soundHandlerM;

        public FlakBatteryInitParams(SP_FlakAmmoMagazine ammoMagazine, Image flakBatteryImage, GameObject crosshairPrefab,
                Sprite availableCrosshairSprite, Sprite unavailableCrosshairSprite, GameObject defaultBulletPrefab, GameObject fastBulletPrefab, GameObject HEBulletPrefab,
                GameObject flakCannonParent, GameObject explosionPrefab, String explosionAnimateStateName,
                Sprite hitExplosionSprite, Sprite missExplosionSprite, Common_SoundsHandler soundHandler)
        {
            this.ammoMagazineM = ammoMagazine;
            this.flakBatteryImageM = flakBatteryImage;
            this.crosshairPrefabM = crosshairPrefab;
            this.availableCrosshairSpriteM = availableCrosshairSprite;
            this.unavailableCrosshairSpriteM = unavailableCrosshairSprite;
            this.defaultBulletPrefabM = defaultBulletPrefab;
            this.fastBulletPrefabM = fastBulletPrefab;
            this.HEBulletPrefabM = HEBulletPrefab;
            this.flakCannonParentM = flakCannonParent;
            this.explosionPrefabM = explosionPrefab;
            this.explosionAnimateStateNameM = explosionAnimateStateName;
            this.hitExplosionSpriteM = hitExplosionSprite;
            this.missExplosionSpriteM = missExplosionSprite;
            this.soundHandlerM = soundHandler;
        }
    }

    private Image _flakBatteryImageM;
    private RectTransform _flakBatteryRectTransformM;

    private SP_DefaultFlakCannon _flakCannonM;

    /// <summary>
    /// Rotation tween state: the turn slerps from _initialRotationM at _initialRotationPlayTimeM to
    /// _finalRotationM at _finalRotationPlayTimeM. RotateTheCannonTowardsLocalCoords sets these
    /// values and Update reads them.
    /// </summary>
    private Quaternion _initialRotationM = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    private Quaternion _finalRotationM = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    private float _finalRotationPlayTimeM = -0.01f;
    private float _currentPlayTimeM = 0.0f;
    private float _initialRotationPlayTimeM = 0.0f;

    /// <summary>
    /// Last reported status mask; it starts at 0, which UpdateStatus never produces, so the first
    /// Update always raises OnStatusChanged.
    /// </summary>
    private uint _statusM = 0;

    /// <summary>
    /// Set when Fire is called while the turret is still turning; Update fires once the turn
    /// completes, and a new aim clears it.
    /// </summary>
    private bool _fireAfterAimM = false;

    private SP_FlakAmmoMagazine _ammoMagazineM;

    private Common_SoundsHandler _soundHandlerM;

    public SP_FlakBattery(FlakBatteryInitParams init)
    {
        _ammoMagazineM = init.ammoMagazineM;
        _flakBatteryImageM = init.flakBatteryImageM;
        _soundHandlerM = init.soundHandlerM;

        _flakBatteryRectTransformM = _flakBatteryImageM.GetComponent<RectTransform>();

        // The cannon starts at the battery's local position in the UI plane.
        InitFlakCannon(new Vector2(_flakBatteryRectTransformM.localPosition.x, _flakBatteryRectTransformM.localPosition.y), init);
    }

    private void InitFlakCannon(Vector2 localPosition, FlakBatteryInitParams init)
    {
        _flakCannonM = new SP_DefaultFlakCannon(localPosition, init);

        // Re-raises the cannon's impacts to the battery's own subscribers; the null check skips
        // the call when none are attached.
        _flakCannonM.OnImpact += (FlakImpactStatus[] impacts) =>
        {
            if (OnImpact != null)
            {
                OnImpact(impacts);
            }
        };
    }

    public void TakeAimAtLocalCoords(Vector2 localCoords)
    {
        // Aims without radar grid coordinates by passing the NO_COORDS marker.
        TakeAimAtLocalCoords(localCoords, Common_StaticData.MiscellaneousGameSizes.NO_COORDS);
    }

    public void TakeAimAtLocalCoords(Vector2 localCoords, Vector2 radarScopeGridCoords)
    {
        // Aim requests the cannon cannot accept are dropped without sound or rotation.
        if (!CanTakeAim)
        {
            return;
        }

        _soundHandlerM.StartPlayingRotatingTurretSound();

        RotateTheCannonTowardsLocalCoords(localCoords);
        // The cannon receives the target rotation computed on the line above, so this call must
        // come after RotateTheCannonTowardsLocalCoords.
        _flakCannonM.TakeAimAtLocalCoords(localCoords, _finalRotationM, radarScopeGridCoords);

        // Any shot held from a previous aim is cancelled.
        _fireAfterAimM = false;
    }

    public void Fire()
    {
        _ammoMagazineM.CheckCanFireCurrentBullets(1);

        // Aimed but still turning: the shot is deferred instead of dropped, and Update calls Fire
        // again once the turret has rotated and CanFire holds.
        if (!IsRotated && CanFireLaterOn)
        {
            _fireAfterAimM = true;
            return;
        }

        if (!CanFire)
        {
            return;
        }

        _soundHandlerM.PlayCannonFireSound();

        _flakCannonM.Fire(_ammoMagazineM.CurrentBulletsType);
        // One bullet of the current type is consumed per shot, after the cannon has fired it.
        _ammoMagazineM.FireCurrentBullets(1);

        _fireAfterAimM = false;
    }

    public delegate void ImpactNotify(FlakImpactStatus[] impacts);
    public ImpactNotify OnImpact;

    public sealed class FlakImpactStatus
    {
        private readonly Vector2 _impactRadarScopeGridCoordsM;
        private readonly int _impactRadiusM;
        /// <summary>
        /// Hit is the only mutable field, so an impact's outcome can be set after the impact is
        /// created.
        /// </summary>
        private bool _hitM = false;

        public FlakImpactStatus(Vector2 radarScopeGridCoords, int radius)
        {
            _impactRadarScopeGridCoordsM = radarScopeGridCoords;
            _impactRadiusM = radius;
        }

        public Vector2 RadarScopeGridCoords { get { return _impactRadarScopeGridCoordsM; } }
        public int Radius { get { return _impactRadiusM; } }
        public bool Hit { get { return _hitM; } set { _hitM = value; } }
    }

    public bool IsAimed { get { return _flakCannonM.IsAimed; } }
    public bool CanTakeAim { get { return _flakCannonM.CanTakeAim; } }
    public bool IsFiring { get { return _flakCannonM.IsFiring; } }
    /// <summary>
    /// CanFire needs a finished turn and no reload; CanFireLaterOn ignores both, which lets Fire
    /// hold a shot during the turn.
    /// </summary>
    public bool CanFire { get { return IsAimed && IsRotated && !IsFiring && !IsReloading; } }
    public bool CanFireLaterOn { get { return IsAimed && !IsFiring; } }
    public bool IsReloading { get { return _flakCannonM.IsReloading; } }
    /// <summary>
    /// True when the turret's z angle is within 0.01 degrees of the target after both are
    /// normalized; for example, 350 and -10 both become -10.
    /// </summary>
    private bool IsRotated { get { return Mathf.Abs(NormalizeZRotation(_flakBatteryRectTransformM.localRotation.eulerAngles.z) - NormalizeZRotation(_finalRotationM.eulerAngles.z)) < 0.01f; } }

    private static float NormalizeZRotation(float z)
    {
        // Maps angles above 180 to negative values, so 270 becomes -90, letting Unity's 0–360
        // euler output compare with signed angles.
        return (z > 180.0f) ? (z - 360.0f) : z;
    }

    private void RotateTheCannonTowardsLocalCoords(Vector2 localCoords)
    {
        _initialRotationM = _flakBatteryRectTransformM.localRotation;
        _initialRotationPlayTimeM = _currentPlayTimeM;

        // The direction runs from the battery to the target in the battery's parent space.
        var direction = new Vector3(localCoords.x, localCoords.y, 0) - _flakBatteryRectTransformM.localPosition;
        var lookRotation = Quaternion.LookRotation(direction, new Vector3(1.0f, 0.0f, 0.0f));
        
        _finalRotationM = lookRotation * Quaternion.Euler(0, 90, 90);
        // Turn duration is the z-angle change divided by the rotation speed; for example, turning
        // from 0 to 90 degrees at 45 deg/s ends 2 s after the aim.
        _finalRotationPlayTimeM = _initialRotationPlayTimeM + (Mathf.Abs(NormalizeZRotation(_finalRotationM.eulerAngles.z) - NormalizeZRotation(_initialRotationM.eulerAngles.z)) / Common_StaticData.MiscellaneousGameTimings.FLAK_BATTERY_ROTATION_SPEED_DEG_PER_S);
    }

    public struct Status
    {
        /// <summary>
        /// Bit flags, combined with OR in UpdateStatus.
        /// </summary>
        public const uint STANDBY = 0x1;
        public const uint AIMED = 0x2;
        public const uint ROTATING = 0x4;
        public const uint READY_TO_FIRE = 0x8;
        public const uint FIRING = 0x10;
        public const uint RELOADING = 0x20;
    }

    public delegate void StatusChangedNotify(uint status);
    public StatusChangedNotify OnStatusChanged;

    public void Update(float playTime)
    {
        _currentPlayTimeM = playTime;

        if (IsAimed && !IsRotated)
        {
            // t is the elapsed fraction of the turn; Quaternion.Slerp clamps it to [0, 1], so late
            // frames land exactly on the target.
            var t = (_currentPlayTimeM - _initialRotationPlayTimeM) / (_finalRotationPlayTimeM - _initialRotationPlayTimeM);

            // A zero-length turn makes the denominator zero, giving NaN or infinity; setting t to
            // 1 finishes the turn at once.
            if (Single.IsNaN(t) || Single.IsInfinity(t))
            {
                t = 1.0f;
            }

            _flakBatteryRectTransformM.localRotation = Quaternion.Slerp(_initialRotationM, _finalRotationM, t);
        }
        else
        {
            if (IsAimed && IsRotated)
            {
                _soundHandlerM.StopPlayingRotatingTurretSound();
            }

            // Releases a shot held by Fire once the turn is done and the cannon is not firing or
            // reloading.
            if (_fireAfterAimM && CanFire)
            {
                _fireAfterAimM = false;
                Fire();
            }
        }

        // The cannon advances every frame, whether or not the turret is turning.
        _flakCannonM.Update(_currentPlayTimeM);

        UpdateStatus();
    }

    private void UpdateStatus()
    {
        uint newStatus = 0;

        if (IsAimed)
        {
            newStatus |= Status.AIMED;
        }

        if (IsAimed && !IsRotated)
        {
            newStatus |= Status.ROTATING;
        }

        if (CanFire)
        {
            newStatus |= Status.READY_TO_FIRE;
        }

        if (IsFiring)
        {
            newStatus |= Status.FIRING;
        }

        if (IsReloading)
        {
            newStatus |= Status.RELOADING;
        }

        if (newStatus == 0)
        {
            // STANDBY is used only when no other flag is set, so the reported mask is never 0.
            newStatus = Status.STANDBY;
        }

        // Listeners hear only changes. For example, an aimed, turning battery reports AIMED |
        // ROTATING = 0x6 once, then 0xA (AIMED | READY_TO_FIRE) when the turn ends and the cannon
        // is neither firing nor reloading.
        if (newStatus != _statusM)
        {
            _statusM = newStatus;
            if (OnStatusChanged != null)
            {
                OnStatusChanged(_statusM);
            }
        }
    }
}
