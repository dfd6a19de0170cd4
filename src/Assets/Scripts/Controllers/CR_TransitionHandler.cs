/*
 * Runs the credits screen. On start it reports the screen to analytics and prepares a banner ad.
 * Each link button plays the click sound and passes a constant address to Application.OpenURL.
 * Escape or the back button starts a coroutine that waits a fixed sound delay, clears the banner
 * and loads the main menu scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
    A transition manager for the Credits scene, responsible for loading the Main Menu scene when going back
    and for handling the different buttons in the scene.
*/
public class CR_TransitionHandler : MonoBehaviour
{
    #region Serialize Data

    public Common_SoundsHandler soundHandlerM;

    #endregion

    #region Attributes

    private const string UNITY_URL = "https://unity3d.com";

    private const string GIMP_URL = "https://www.gimp.org";

    private const string FONT_URL = "http://www.1001fonts.com";

    private const string GRAPHICS_ICONFINDER_URL = "https://www.iconfinder.com";
    private const string GRAPHICS_CLIPART_URL = "http://clipart-library.com";

    private const string GAME_SOUNDS_URL = "http://soundbible.com";

    private const string BACKGROUND_URL = "https://pixabay.com";

    /// <summary>
    /// A mailto address with a preset subject, so OpenURL passes it to the device's mail handler
    /// rather than a browser.
    /// </summary>
    private const string EMAIL_URL = "mailto:contact@gamestudio.example?subject=Flak%20Defense";

    #endregion
    
    #region MonoBehaviour 
    
    void Awake()
    {
    }

    void Start()
    {
        Common_Analytics.Instance.AnalyticsEnterScreen("Credits");
        Common_AdManager.Instance.PrepBanner(Common_AdManager.BannerAdsContextEnum.CREDITS);
    }

    void Update()
    {
        // Go back to the Main Menu scene when pressing the Back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBackToMainMenu();
        }
    }

    #endregion

    #region Click Responders

    // Go back to the Main Menu scene
    public void GoBackToMainMenu()
    {
        soundHandlerM.PlayClickSound();
        // Loading happens in a coroutine rather than here, so the click sound's delay can pass
        // before the scene changes.
        StartCoroutine(LoadMainMenuSceneInternal());
    }

    public void OpenUnityURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(UNITY_URL);
    }

    public void OpenGIMPURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(GIMP_URL);
    }

    public void OpenFontURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(FONT_URL);
    }

    public void OpenIconsURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(GRAPHICS_ICONFINDER_URL);
    }

    public void OpenClipartURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(GRAPHICS_CLIPART_URL);
    }

    public void OpenSoundsURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(GAME_SOUNDS_URL);
    }

    public void OpenBackgroundURL()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(BACKGROUND_URL);
    }

    public void SendEmail()
    {
        soundHandlerM.PlayClickSound();
        Application.OpenURL(EMAIL_URL);
    }
    
    #endregion

    #region Coroutines
    
    // Load the Main Menu scene
    private IEnumerator LoadMainMenuSceneInternal()
    {
        // WaitForSeconds counts scaled time, so a time scale of zero would hold the screen here
        // indefinitely.
        yield return new WaitForSeconds(Common_StaticData.SoundsReferences.SOUNDS_WAIT_S);
        // The banner was prepared with the CREDITS context in Start, so it is cleared before
        // leaving the scene.
        Common_AdManager.Instance.CleanBanner();
        // Loading the main menu replaces this scene, which destroys this handler and ends the
        // coroutine.
        SceneManager.LoadScene(Common_StaticData.Levels.MAIN_MENU);

    }

    #endregion
}
