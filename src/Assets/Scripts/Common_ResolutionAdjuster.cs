/*
 * On Start, sets the reference resolution of each listed canvas scaler to the normalized screen
 * size. If the screen's ratio is not accepted, it instead raises an unsupported-resolution event,
 * which logs an analytics event, and leaves the canvases untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class Common_ResolutionAdjuster : MonoBehaviour {

   public delegate void UnsupportedResolutionNotify();
   public event UnsupportedResolutionNotify OnUnsupportedResolution;

   public Canvas[] canvasesToAdjustM = null;

   void Start() {
      OnUnsupportedResolution += FireFirebaseInvalidScreenAspectRatioEvent;

      // When no canvas array is assigned, nothing runs at all, including the ratio check and the
      // analytics event.
      if (null != canvasesToAdjustM) {
         if (!Common_StaticData.MiscellaneousGameSizes.IS_ACCEPTED_SCREEN_RATIO) {
            if (OnUnsupportedResolution != null) {
               OnUnsupportedResolution();
            }

            Debug.Log("Unsupported screen ratio (" + Screen.width + "x" + Screen.height + ").");
            return;
         }
         
         foreach (Canvas canvasToAdjust in canvasesToAdjustM) {
            // The vector is copied out, changed and written back because referenceResolution is a
            // struct property.
            Vector2 referenceResolution = canvasToAdjust.GetComponent<CanvasScaler>().referenceResolution;
            referenceResolution.y = Common_StaticData.MiscellaneousGameSizes.SCREEN_Y_SIZE;
            referenceResolution.x = Common_StaticData.MiscellaneousGameSizes.SCREEN_X_SIZE;
            canvasToAdjust.GetComponent<CanvasScaler>().referenceResolution = referenceResolution;
         }
      }
   }

   void Update() {

   }

   private void FireFirebaseInvalidScreenAspectRatioEvent() {
      Common_Analytics.Instance.AnalyticsInvalidScreenAspectRatio();
   }
}
