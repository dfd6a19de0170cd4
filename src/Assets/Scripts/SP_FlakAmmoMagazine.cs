/*
 * Tracks the player's flak ammunition and credits. DEFAULT bullets are unlimited. FAST and
 * HIGH_EXPLOSIVES counts are loaded from PlayerPrefs in the constructor, spent by firing, refilled
 * by buying with credits, and written back only by SaveProgress. Each key joins a per-player
 * prefix with a per-type suffix. The selected type falls back to DEFAULT when its stock cannot
 * cover a shot, and listeners learn of count changes through OnAmmoQtyUpdate and of type changes
 * through OnCurrentBulletTypeChanged.
 */
using UnityEngine;

public sealed class SP_FlakAmmoMagazine
{
    public enum BulletTypesEnum
    {
        DEFAULT = 0,
        FAST = 1,
        HIGH_EXPLOSIVES = 2,
    }

    public struct AmmoQtyUpdate
    {
        /// <summary>
        /// Put in creditsM when an update reports only a count; FireBullets sends this value, while
        /// BuyBullets sends the real balance.
        /// </summary>
        public const int CREDIT_INFO_NOT_INCLUDED = -1;

        public readonly BulletTypesEnum typeM;
        public readonly int qtyM;
        public readonly int creditsM;

        public AmmoQtyUpdate(BulletTypesEnum type, int qty, int credits = CREDIT_INFO_NOT_INCLUDED)
        {
            typeM = type;
            qtyM = qty;
            creditsM = credits;
        }
    }

    public delegate void CurrentBulletTypeChangedNotify();

    public delegate void AmmoQtyUpdateNotify(AmmoQtyUpdate newQty);

    public CurrentBulletTypeChangedNotify OnCurrentBulletTypeChanged = null;
    public AmmoQtyUpdateNotify OnAmmoQtyUpdate = null;

    private int _creditsM = 0;

    private BulletTypesEnum _currentBulletsM = BulletTypesEnum.DEFAULT;
    private int _fastBulletsQtyM = 0;
    private int _HEBulletsQtyM = 0;

    // Used for PlayerPrefs after the signature of <OnlinePlay> for <UserId>
    private string _playerPrefsKeysPrefixM = string.Empty;

    /// <summary>
    /// The prefix is chosen before reading, so the login state at construction decides which
    /// player's stock is loaded; missing keys give 0.
    /// </summary>
    public SP_FlakAmmoMagazine()
    {
        if (Common_OnlinePlay.Instance.IsLoggedIn)
        {
            _playerPrefsKeysPrefixM = Common_OnlinePlay.Instance.UserId;
        }
        else
        {
            _playerPrefsKeysPrefixM = Common_StaticData.PlayerPrefsSettings.LOCAL_PLAYER_ID_PREFIX;
        }

        _creditsM = Common_StaticData.PlayerPrefsSettings.GetIntPlayerPrefs(_playerPrefsKeysPrefixM + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_CREDIT_SUFFIX_KEY_INT, 0);
        _fastBulletsQtyM = Common_StaticData.PlayerPrefsSettings.GetIntPlayerPrefs(_playerPrefsKeysPrefixM + GetBulletTypePPKeySuffix(BulletTypesEnum.FAST) + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_AMMO_TYPE_SUFFIX_KEY_INT, 0);
        _HEBulletsQtyM = Common_StaticData.PlayerPrefsSettings.GetIntPlayerPrefs(_playerPrefsKeysPrefixM + GetBulletTypePPKeySuffix(BulletTypesEnum.HIGH_EXPLOSIVES) + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_AMMO_TYPE_SUFFIX_KEY_INT, 0);
    }

    /// <summary>
    /// Only FAST and HE are stored; any other type maps to "UKN".
    /// </summary>
    private string GetBulletTypePPKeySuffix(BulletTypesEnum type)
    {
        if (type == BulletTypesEnum.FAST)
        {
            return "Fast";
        }
        if (type == BulletTypesEnum.HIGH_EXPLOSIVES)
        {
            return "HE";
        }
        return "UKN";
    }

    /// <summary>
    /// True when taking qty bullets leaves zero or more. For example, with 1 FAST bullet and qty 1,
    /// 1-1 = 0 passes. DEFAULT always passes.
    /// </summary>
    private bool CanLoadBullets(BulletTypesEnum type, int qty = 1)
    {
        if (type == BulletTypesEnum.DEFAULT)
        {
            return true;
        }
        if (type == BulletTypesEnum.FAST)
        {
            return 0 <= _fastBulletsQtyM - qty;
        }
        if (type == BulletTypesEnum.HIGH_EXPLOSIVES)
        {
            return 0 <= _HEBulletsQtyM - qty;
        }
        return false;
    }

    /// <summary>
    /// Switches back to DEFAULT when the selected type cannot cover qty; no count changes.
    /// </summary>
    public void CheckCanFireCurrentBullets(int qty = 1)
    {
        if (!CanLoadBullets(_currentBulletsM, qty))
        {
            CurrentBulletsType = BulletTypesEnum.DEFAULT;
        }
    }

    public int FireCurrentBullets(int qty = 1)
    {
        return FireBullets(_currentBulletsM, qty);
    }

    /// <summary>
    /// Returns the count left after firing, int.MaxValue for DEFAULT, or int.MinValue when stock is
    /// short or the type is unknown; in that last case nothing changes.
    /// </summary>
    private int FireBullets(BulletTypesEnum type, int qty = 1)
    {
        if (type == BulletTypesEnum.DEFAULT)
        {
            return int.MaxValue;
        }

        if (type == BulletTypesEnum.FAST && 0 <= (_fastBulletsQtyM - qty))
        {
            _fastBulletsQtyM -= qty;
            if (OnAmmoQtyUpdate != null)
            {
                OnAmmoQtyUpdate(new AmmoQtyUpdate(BulletTypesEnum.FAST, _fastBulletsQtyM));
            }
            // Firing the last bullet switches the selection to DEFAULT, which also raises
            // OnCurrentBulletTypeChanged.
            if (0 >= _fastBulletsQtyM)
            {
                CurrentBulletsType = BulletTypesEnum.DEFAULT;
            }
            return _fastBulletsQtyM;
        }
        if (type == BulletTypesEnum.HIGH_EXPLOSIVES && 0 <= (_HEBulletsQtyM - qty))
        {
            _HEBulletsQtyM -= qty;
            if (OnAmmoQtyUpdate != null)
            {
                OnAmmoQtyUpdate(new AmmoQtyUpdate(BulletTypesEnum.HIGH_EXPLOSIVES, _HEBulletsQtyM));
            }
            if (0 >= _HEBulletsQtyM)
            {
                CurrentBulletsType = BulletTypesEnum.DEFAULT;
            }
            return _HEBulletsQtyM;
        }
        return int.MinValue;
    }

    /// <summary>
    /// Returns the current qty for the (selected | requested) bullet <param name="type"/>.
    /// If(requested type == BulletTypesEnum.DEFAULT) qty = int.MaxValue, as and infinite qty could not exist...
    /// </summary>
    public int GetBulletsQty(BulletTypesEnum type)
    {
        if (type == BulletTypesEnum.DEFAULT)
        {
            return int.MaxValue;
        }
        if (type == BulletTypesEnum.FAST)
        {
            return _fastBulletsQtyM;
        }
        if (type == BulletTypesEnum.HIGH_EXPLOSIVES)
        {
            return _HEBulletsQtyM;
        }
        return int.MinValue;
    }

    /// <summary>
    /// Checks only that credits cover the cost; DEFAULT and unknown types return false with nothing
    /// spent. The update event carries the new balance.
    /// </summary>
    public bool BuyBullets(BulletTypesEnum type, int qty, int creditsCost)
    {
        if (type == BulletTypesEnum.FAST && _creditsM >= creditsCost)
        {
            _fastBulletsQtyM += qty;
            _creditsM -= creditsCost;
            if (OnAmmoQtyUpdate != null)
            {
                OnAmmoQtyUpdate(new AmmoQtyUpdate(BulletTypesEnum.FAST, _fastBulletsQtyM, _creditsM));
            }
            return true;
        }
        if (type == BulletTypesEnum.HIGH_EXPLOSIVES && _creditsM >= creditsCost)
        {
            _HEBulletsQtyM += qty;
            _creditsM -= creditsCost;
            if (OnAmmoQtyUpdate != null)
            {
                OnAmmoQtyUpdate(new AmmoQtyUpdate(BulletTypesEnum.HIGH_EXPLOSIVES, _HEBulletsQtyM, _creditsM));
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Changes credits with no event and no save; the new value persists only once SaveProgress
    /// runs.
    /// </summary>
    public void AddCredits(int creditsDelta)
    {
        _creditsM += creditsDelta;
    }

    public int Credits
    {
        get
        {
            return _creditsM;
        }
    }

    public BulletTypesEnum CurrentBulletsType
    {
        get
        {
            return _currentBulletsM;
        }
        // Ignores a value equal to the current one, or one with no bullet in stock, so the event
        // fires only on a real change; DEFAULT can always be selected.
        set
        {
            if (value != _currentBulletsM && CanLoadBullets(value))
            {
                _currentBulletsM = value;
                if (OnCurrentBulletTypeChanged != null)
                {
                    OnCurrentBulletTypeChanged();
                }
            }
        }
    }

    /// <summary>
    /// Writes under the same keys the constructor reads; until this runs, every change lives only
    /// in memory.
    /// </summary>
    public void SaveProgress()
    {
        Common_StaticData.PlayerPrefsSettings.SetIntPlayerPrefs(_playerPrefsKeysPrefixM + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_CREDIT_SUFFIX_KEY_INT, _creditsM);

        Common_StaticData.PlayerPrefsSettings.SetIntPlayerPrefs(_playerPrefsKeysPrefixM + GetBulletTypePPKeySuffix(BulletTypesEnum.FAST) + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_AMMO_TYPE_SUFFIX_KEY_INT, _fastBulletsQtyM);
        Common_StaticData.PlayerPrefsSettings.SetIntPlayerPrefs(_playerPrefsKeysPrefixM + GetBulletTypePPKeySuffix(BulletTypesEnum.HIGH_EXPLOSIVES) + Common_StaticData.PlayerPrefsSettings.FLAK_AMMO_MAGAZINE_AMMO_TYPE_SUFFIX_KEY_INT, _HEBulletsQtyM);
    }
}
