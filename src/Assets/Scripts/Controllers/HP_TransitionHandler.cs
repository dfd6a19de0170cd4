using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
    A transition manager for the How to Play scene, responsible for loading the Main Menu scene when going back.
*/
public class HP_TransitionHandler : MonoBehaviour
{
    #region Serialize Data

    /// <summary>
    /// Every click responder plays through this handler, so it has to be assigned in the Inspector.
    /// </summary>
    public Common_SoundsHandler soundHandlerM;

    #endregion

    #region MonoBehaviour 
    
    void Awake()
    {
    }

    void Start()
    {
        Common_Analytics.Instance.AnalyticsEnterScreen("HowToPlay");
        Common_AdManager.Instance.PrepBanner(Common_AdManager.BannerAdsContextEnum.HOW_TO_PLAY);
    }

    void Update()
    {
        // Go back to the Main Menu scene when pressing the Back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unity reports the Android hardware Back button as Escape.
            GoBackToMainMenu();
        }
    }

    #endregion

    #region Click Responders

    // Go back to the Main Menu scene
    public void GoBackToMainMenu()
    {
        soundHandlerM.PlayClickSound();
        StartCoroutine(LoadMainMenuSceneInternal());
    }
    
    #endregion

    #region Coroutines
    
    // Load the Main Menu scene
    private IEnumerator LoadMainMenuSceneInternal()
    {
        // The wait lets the click sound play before the scene unloads.
        yield return new WaitForSeconds(Common_StaticData.SoundsReferences.SOUNDS_WAIT_S);
        // This pairs with PrepBanner in Start.
        Common_AdManager.Instance.CleanBanner();
        SceneManager.LoadScene(Common_StaticData.Levels.MAIN_MENU);

    }

    #endregion
}
