using UnityEngine;
using UnityEngine.UI;

/*
     A 'store' for buying more bullets directly via the 'wallet credits'.
*/
public class MM_FlakAmmoStore : MonoBehaviour
{
    #region SerializeData

    public Text creditsTextM;

    public Text fastBulletsInventoryTextM;
    public Text HEBulletsInventoryTextM;

    // Components for buying more Fast Bullets
    public Button addFastBulletsClipBtnM;
    public Button removeFastBulletsClipBtnM;
    public Text fastBulletsCartQtyM;
    public Text fastBulletsCartCostM;
    public Text fastBulletsCostInfoM;

    // Components for buying more HE Bullets
    public Button addHEBulletsClipBtnM;
    public Button removeHEBulletsClipBtnM;
    public Text HEBulletsCartQtyM;
    public Text HEBulletsCartCostM;
    public Text HEBulletsCostInfoM;

    public Text totalBulletsCartCostM;

    public Common_SoundsHandler soundHandlerM;

    #endregion

    #region Attributes

    /// <summary>
    /// This is a copy of the wallet taken in OpenStore. Cart checks compare against it, and it is
    /// never reduced by the cart.
    /// </summary>
    private int _walletCreditsM;
    private int _fastFlakBulletsClipsInCartM;
    private int _HEFlakBulletsClipsInCartM;

    #endregion

    #region Constants

    // Bullet cost and qty
    private const int FAST_BULLET_QTY = 10;
    /// <summary>
    /// Prices are per clip: a fast clip is 10 bullets for 50 credits, and an HE clip is 10 bullets
    /// for 200.
    /// </summary>
    private const int FAST_BULLET_COST = 50;
    private const int HE_BULLET_QTY = 10;
    private const int HE_BULLET_COST = 200;

    // Info format for how much a ammo clip costs
    public const string BULLET_COST_INFO_FORMAT = "Buy {0} for {1} credits.";

    #endregion

    /// <summary>
    /// This is null outside an open store session. Purchase and both cart setters do nothing while
    /// it is null.
    /// </summary>
    private SP_FlakAmmoMagazine _ammoMagazineM;
    
    #region MonoBehaviour

    void Start()
    {

    }

    void Update()
    {

    }

    #endregion

    #region Class Methods

    // To be called when clicking on the 'Store' icon;
    // Load updated magazine information and call for an UI update
    public void OpenStore()
    {
        // Get access to data about the current magazine to calculate values
        _ammoMagazineM = new SP_FlakAmmoMagazine();
        
        // Cache the amount of Wallet Credits so we can use and modify it thoughout procciessing the requests
        _walletCreditsM = _ammoMagazineM.Credits;

        // Clear out the requests made
        _fastFlakBulletsClipsInCartM = 0;
        _HEFlakBulletsClipsInCartM = 0;

        // Update UI with current data
        creditsTextM.text = "" + _walletCreditsM;

        // The count and label sit on two lines, for example "30x\nHigh Speed".
        fastBulletsInventoryTextM.text = "" + _ammoMagazineM.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.FAST)
                                            + "x\nHigh Speed";
        HEBulletsInventoryTextM.text = "" + _ammoMagazineM.GetBulletsQty(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES)
                                            + "x\nHigh Explosives";

        // This gives, for example, "Buy 10 for 50 credits."
        fastBulletsCostInfoM.text = string.Format(BULLET_COST_INFO_FORMAT, FAST_BULLET_QTY, FAST_BULLET_COST);
        HEBulletsCostInfoM.text = string.Format(BULLET_COST_INFO_FORMAT, HE_BULLET_QTY, HE_BULLET_COST);

        // Calls for an UI update
        UpdateUI();
    }

    // To be called when confirming the purchase;
    // Request a buy to the Magazine or return feedback for it
    public void Purchase()
    {
        // If we don't have a magazine, something is wrong, cancel
        if (_ammoMagazineM == null)
        {
            return;
        }

        // If we can't process a request, cancel
        if (_fastFlakBulletsClipsInCartM != 0 &&
            !_ammoMagazineM.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.FAST, FastFlakBulletsInCart, FastFlakBulletsClipsInCartCost))
        {
            return;
        }
        // This is reached only after the fast buy succeeded or was skipped. A failure here still
        // returns before SaveProgress.
        if (_HEFlakBulletsClipsInCartM != 0 &&
            !_ammoMagazineM.BuyBullets(SP_FlakAmmoMagazine.BulletTypesEnum.HIGH_EXPLOSIVES, HEFlakBulletsInCart, HEFlakBulletsClipsInCartCost))
        {
            return;
        }

        // Which were the purchases the player made?
        Common_Analytics.Instance.AnalyticsPurchasedAmmo(
            _fastFlakBulletsClipsInCartM, _HEFlakBulletsClipsInCartM, 
            _walletCreditsM, FastFlakBulletsClipsInCartCost + HEFlakBulletsClipsInCartCost);

        // Save the data in the magazine, and clear the store data
        _ammoMagazineM.SaveProgress();
        // This ends the session, so any cart change before the next OpenStore is ignored by the
        // setters.
        _ammoMagazineM = null;
        _walletCreditsM = 0;
        _fastFlakBulletsClipsInCartM = 0;
        _HEFlakBulletsClipsInCartM = 0;
    }

    // To be called when cancelling the purchase;
    // Clear the store data
    public void CancelPurchase()
    {
        // Nothing is saved here, so the magazine keeps its stored data.
        _ammoMagazineM = null;
        _walletCreditsM = 0;
        _fastFlakBulletsClipsInCartM = 0;
        _HEFlakBulletsClipsInCartM = 0;
    }

    #endregion

    #region Button Responders

    #region Fast Flak Bullet

    // Increase the amount of Fast Flak Bullets one is willing to buy
    public void AddFastFlakBulletsClipToCart()
    {
        // Example: with a wallet of 300 and one HE clip (200) in the cart, 100 is left, so a fast
        // clip (50) is allowed.
        if(!CanBuy1FastFlakBulletsClip)
        {
            return;
        }

        FastFlakBulletsClipsInCart++;
        UpdateUI();
        // The sound plays only after an accepted change, so refused clicks are silent.
        soundHandlerM.PlayClickSound();
    }

    // Decrease the amount of Fast Flak Bullets one is willing to buy
    public void RemoveFastFlakBulletsClipFromCart()
    {
        // This keeps the cart count from going below zero.
        if (0 >= _fastFlakBulletsClipsInCartM)
        {
            return;
        }

        FastFlakBulletsClipsInCart--;
        UpdateUI();
        soundHandlerM.PlayClickSound();
    }

    #endregion

    #region HE Flak Bullet

    // Increase the amount of HE Flak Bullets one is willing to buy
    public void AddHEFlakBulletsClipToCart()
    {
        if (!CanBuy1HEFlakBulletsClip)
        {
            return;
        }

        HEFlakBulletsClipsInCart++;
        UpdateUI();
        soundHandlerM.PlayClickSound();
    }

    // Decrease the amount of HE Flak Bullets one is willing to buy
    public void RemoveHEFlakBulletsClipFromCart()
    {
        if (0 >= _HEFlakBulletsClipsInCartM)
        {
            return;
        }

        HEFlakBulletsClipsInCart--;
        UpdateUI();
        soundHandlerM.PlayClickSound();
    }

    #endregion

    #endregion

    #region UI Methods

    // Update flags and texts
    private void UpdateUI()
    {
        // Buttons enabled/disable status and coloring
        addFastBulletsClipBtnM.enabled = CanBuy1FastFlakBulletsClip;
        // Disabling the Button component blocks clicks but does not restyle it, so the Image is
        // tinted grey here.
        addFastBulletsClipBtnM.GetComponent<Image>().color = CanBuy1FastFlakBulletsClip ? Color.white : Color.grey;

        removeFastBulletsClipBtnM.enabled = 0 < _fastFlakBulletsClipsInCartM;
        removeFastBulletsClipBtnM.GetComponent<Image>().color = 0 < _fastFlakBulletsClipsInCartM ? Color.white : Color.grey;

        // Update texts
        fastBulletsCartQtyM.text = "" + FastFlakBulletsInCart + "x";
        fastBulletsCartCostM.text = "" + FastFlakBulletsClipsInCartCost;

        addHEBulletsClipBtnM.enabled = CanBuy1HEFlakBulletsClip;
        addHEBulletsClipBtnM.GetComponent<Image>().color = CanBuy1HEFlakBulletsClip ? Color.white : Color.grey;

        removeHEBulletsClipBtnM.enabled = 0 < _HEFlakBulletsClipsInCartM;
        removeHEBulletsClipBtnM.GetComponent<Image>().color = 0 < _HEFlakBulletsClipsInCartM ? Color.white : Color.grey;

        HEBulletsCartQtyM.text = "" + HEFlakBulletsInCart + "x";
        HEBulletsCartCostM.text = "" + HEFlakBulletsClipsInCartCost;

        // Total amount to spend (to be used when purchasing)
        totalBulletsCartCostM.text = "" + (FastFlakBulletsClipsInCartCost + HEFlakBulletsClipsInCartCost);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The check counts both cart totals against the cached wallet, not the fast total alone.
    /// </summary>
    private bool CanBuy1FastFlakBulletsClip
    {
        get
        {
            // We can only buy more clips if we have enough Wallet Credits remaining
            return (_walletCreditsM - FastFlakBulletsClipsInCartCost - HEFlakBulletsClipsInCartCost >= FAST_BULLET_COST);
        }
    }

    private bool CanBuy1HEFlakBulletsClip
    {
        get
        {
            // We can only buy more clips if we have enough Wallet Credits remaining
            return (_walletCreditsM - FastFlakBulletsClipsInCartCost - HEFlakBulletsClipsInCartCost >= HE_BULLET_COST);
        }
    }

    /// <summary>
    /// This is the credits left after both carts, for example 500 − 2×50 − 1×200 = 200.
    /// </summary>
    private int AvailableWalletCredits
    {
        get
        {
            return _walletCreditsM - FastFlakBulletsClipsInCartCost - HEFlakBulletsClipsInCartCost;
        }
    }

    private int FastFlakBulletsClipsInCart
    {
        get
        {
            return _fastFlakBulletsClipsInCartM;
        }
        set
        {
            // Values set while no session is open are dropped.
            if (_ammoMagazineM == null)
            {
                return;
            }

            // We can only add more items to the cart if we have enough Wallet Credit remaining 
            if (_walletCreditsM - HEFlakBulletsClipsInCartCost < (value * FAST_BULLET_COST))
            {
                // A count that costs more than the wallet minus the HE cart is ignored and the old
                // value is kept. Example: with a wallet of 300 and HE at 200, a value of 3 (150)
                // is refused.
                return;
            }

            _fastFlakBulletsClipsInCartM = value;
        }
    }
    private int FastFlakBulletsInCart
    {
        get
        {
            // Example: 3 clips give 30 bullets.
            return _fastFlakBulletsClipsInCartM * FAST_BULLET_QTY;
        }
    }
    private int FastFlakBulletsClipsInCartCost
    {
        get
        {
            // Example: 3 clips cost 150 credits.
            return _fastFlakBulletsClipsInCartM * FAST_BULLET_COST;
        }
    }

    private int HEFlakBulletsClipsInCart
    {
        get
        {
            return _HEFlakBulletsClipsInCartM;
        }
        set
        {
            if (_ammoMagazineM == null)
            {
                return;
            }

            // We can only add more items to the cart if we have enough Wallet Credit remaining 
            if (_walletCreditsM - FastFlakBulletsClipsInCartCost < (value * HE_BULLET_COST))
            {
                // This is checked against the wallet minus the fast cart. Example: with a wallet
                // of 500 and fast at 100, a value of 2 (400) passes.
                return;
            }

            _HEFlakBulletsClipsInCartM = value;
        }
    }
    private int HEFlakBulletsInCart
    {
        get
        {
            return _HEFlakBulletsClipsInCartM * HE_BULLET_QTY;
        }
    }
    private int HEFlakBulletsClipsInCartCost
    {
        get
        {
            // Example: 2 clips cost 400 credits.
            return _HEFlakBulletsClipsInCartM * HE_BULLET_COST;
        }
    }

    #endregion
}
