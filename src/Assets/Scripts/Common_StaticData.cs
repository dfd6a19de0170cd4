/*
 * Holds game-wide constants and helpers in nested static classes: per-level tables, screen-size
 * normalization, PlayerPrefs keys with typed accessors, high-score defaults, scene names and
 * timings. MiscellaneousGameSizes maps the physical screen onto a reference width of 1440 and a
 * height in the 2560–2960 band, caching each computed value in a static field on first read. Its
 * coordinate helpers convert between physical pixels and that reference space. PlayerPrefsSettings
 * stores booleans as 0/1 ints and returns the caller's default when a key is absent.
 */
using UnityEngine;

public sealed class Common_StaticData {
   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class MiscellaneousGameSettings {
      /// <summary>
      /// All three tables hold 15 entries, so an index that is valid for one is valid for the
      /// others; the last plane count equals MAX_NUM_AIRPLANES.
      /// </summary>
      public static readonly int[] ScoreLevels = new int[15] { 0, 1, 3, 6, 10, 15, 20, 25, 30, 35, 40, 50, 60, 80, 100 };

      public static readonly float[] RadarSweepIntervalS = new float[15] { 5.0f, 4.8f, 4.6f, 4.4f, 4.2f, 4.0f, 3.5f, 3.0f, 2.5f, 2.2f, 1.9f, 1.6f, 1.5f, 1.5f, 1.5f };

      public static readonly int[] SimultaneouslyDetectedPlanesNum = new int[15] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 13, 16, 20 };

      public const int GAME_LIVES_NUM = 5;
      public const int MAX_FIRST_ROW_NUM_AIRPLANES = 10;
      public const int MAX_NUM_AIRPLANES = 20;
      /// <summary>
      /// Composite format strings for string.Format: the first takes two arguments, the second
      /// takes one.
      /// </summary>
      public const string LOGGED_IN_MESSAGE_FORMAT = "Signed in as {0}.{1}";
      public const string LOGGED_OUT_MESSAGE_FORMAT = "Not signed in.{0}";

      public const int FLAK_AMMO_CLIP_QTY = 10;
      public const int FAST_FLAK_BULLET_CLIP_COST = 50;
      public const int HE_FLAK_BULLET_CLIP_COST = 200; 

   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class MiscellaneousGameSizes {
      // ---
      public static int SCREEN_Y_SIZE {
         // Computed from the current Screen size on the first read and cached for the rest of the
         // run, so later resolution changes are not picked up.
         get {
            if (false == _screenYSizeComputedM) {
               if (false == IS_ACCEPTED_SCREEN_RATIO) {
                  _screenYSizeM = INVALID_SCREEN_SIZE;
               }

               // For a 1440-wide screen the height is kept if it lies in 2560–2960. A 1080-wide
               // screen is scaled by 4/3, so 2220 becomes 2960 and is accepted, while 2340 becomes
               // 3120 and is not. A 720-wide screen is doubled, so 1280 becomes 2560.
               if ((Screen.width == WQHD_X_SIZE) && (Screen.height >= WQHD_Y_SIZE) && (Screen.height <= WQHD_PLUS_Y_SIZE)) {
                  _screenYSizeM = Screen.height;
               } else if ((Screen.width == FHD_X_SIZE) && (WQHD_Y_SIZE <= (int)(Screen.height * FHD_PLUS_TO_WQHD_PLUS)) && (WQHD_PLUS_Y_SIZE >= (int)(Screen.height * FHD_PLUS_TO_WQHD_PLUS))) {
                  _screenYSizeM = (int)(Screen.height * FHD_PLUS_TO_WQHD_PLUS);
               } else if ((Screen.width == HD_X_SIZE) && (WQHD_Y_SIZE <= (int)(Screen.height * HD_PLUS_TO_WQHD_PLUS)) && (WQHD_PLUS_Y_SIZE >= (int)(Screen.height * HD_PLUS_TO_WQHD_PLUS))) {
                  _screenYSizeM = (int)(Screen.height * HD_PLUS_TO_WQHD_PLUS);
               } else if ((Screen.width / 9.0f * 16.0f <= Screen.height) && (Screen.width / 9.0f * 18.5f >= Screen.height)) {
                  _screenYSizeM = (int)(Screen.height * (WQHD_X_SIZE / (float)Screen.width));
               } else {
                  _screenYSizeM = INVALID_SCREEN_SIZE;
               }

               _screenYSizeComputedM = true;
            }

            return _screenYSizeM;
         }
      }

      private static bool _screenYSizeComputedM = false;
      private static int _screenYSizeM = 0;


      // ---
      public static int SCREEN_X_SIZE {
         // Returns WQHD_X_SIZE (1440) for every screen and caches it after the first read.
         get {
            if (false == _screenXSizeComputedM) {
               if (false == IS_ACCEPTED_SCREEN_RATIO) {
                  _screenXSizeM = INVALID_SCREEN_SIZE;
               }

               _screenXSizeM = WQHD_X_SIZE;

               _screenXSizeComputedM = true;
            }

            return _screenXSizeM;
         }
      }

      private static bool _screenXSizeComputedM = false;
      private static int _screenXSizeM = 0;


      // ---
      public static bool IS_ACCEPTED_SCREEN_RATIO {
         get {
            if (false == _screenRatioCheckedM) {
               // Accepts the same four cases that SCREEN_Y_SIZE scales, so an accepted screen maps
               // its height into the 2560–2960 band.
               _isAcceptedScreenRatioM =   ((Screen.width == WQHD_X_SIZE) && (Screen.height >= WQHD_Y_SIZE) && (Screen.height <= WQHD_PLUS_Y_SIZE))
                                        || ((Screen.width == FHD_X_SIZE) && (WQHD_Y_SIZE <= (int)(Screen.height * FHD_PLUS_TO_WQHD_PLUS)) && (WQHD_PLUS_Y_SIZE >= (int)(Screen.height * FHD_PLUS_TO_WQHD_PLUS)))
                                        || ((Screen.width == HD_X_SIZE) && (WQHD_Y_SIZE <= (int)(Screen.height * HD_PLUS_TO_WQHD_PLUS)) && (WQHD_PLUS_Y_SIZE >= (int)(Screen.height * HD_PLUS_TO_WQHD_PLUS)))
                                        || ((Screen.width / 9.0f * 16.0f <= Screen.height) && (Screen.width / 9.0f * 18.5f >= Screen.height));

               _screenRatioCheckedM = true;
            }

            return _isAcceptedScreenRatioM;
         }
      }

      private static bool _screenRatioCheckedM = false;
      private static bool _isAcceptedScreenRatioM = false;

      /// <summary>
      /// True only when the normalized height is exactly 2560, for example on 1440x2560, 1080x1920
      /// or 720x1280.
      /// </summary>
      public static bool IS_STANDARD_SCREEN_SIZE {
         get {
            return IS_ACCEPTED_SCREEN_RATIO && (SCREEN_Y_SIZE == WQHD_Y_SIZE);
         }
      }

      // --- 
      public static readonly Vector2 NO_COORDS = new Vector2(-10000.0f, -10000.0f);

      // --- Constants
      public const int RADAR_SCOPE_CELLS_NUM_COLUMNS = 15;
      /// <summary>
      /// The 15 columns of 96 units span exactly the 1440 reference width, and the 20 rows span
      /// 1920.
      /// </summary>
      public const int RADAR_SCOPE_CELLS_NUM_ROWS = 20;
      public const int RADAR_SCOPE_CELL_SIZE = 96;

      public const int CROSSHAIR_SIZE = 90;

      public const int DEFAULT_AIRPLANE_SIZE = 90;

      public const int DEFAULT_BULLET_X_SIZE = 15;
      public const int DEFAULT_BULLET_Y_SIZE = 96;
      public const int HE_BULLET_X_SIZE = 30;
      public const int HE_BULLET_Y_SIZE = 96;
      public static readonly Vector2 INITIAL_BULLET_COORDS = new Vector2(0.0f, -1020.0f);

      public const int INVALID_SCREEN_SIZE = 1; // Error marker.

      // WQHP (standard)
      private const int WQHD_Y_SIZE = 2560;
      /// <summary>
      /// 2560/1440 is 16:9 and 2960/1440 is 18.5:9, the two ratio bounds of an accepted screen.
      /// </summary>
      private const int WQHD_PLUS_Y_SIZE = 2960;
      /// <summary>
      /// Factors that scale 1080- and 720-wide screens up to a width of 1440: 4/3 and 2.
      /// </summary>
      private const float FHD_PLUS_TO_WQHD_PLUS = 1440.0f / 1080.0f;
      private const float HD_PLUS_TO_WQHD_PLUS = 2.0f; // 1440.0f / 720.0f

      private const int WQHD_X_SIZE = 1440;
      private const int FHD_X_SIZE = 1080;
      private const int HD_X_SIZE = 720;

      /// <summary>
      /// The left end is −96 − 48 = −144 and the right end is 1440 + 96 + 48 = 1584, so both ends
      /// lie 1.5 cells outside the 0–1440 range.
      /// </summary>
      public const int RADAR_SCAN_LINE_LEFT_X_COORD = -1 * RADAR_SCOPE_CELL_SIZE - RADAR_SCOPE_CELL_SIZE / 2;
      public const int RADAR_SCAN_LINE_RIGHT_X_COORD = WQHD_X_SIZE + RADAR_SCOPE_CELL_SIZE + RADAR_SCOPE_CELL_SIZE / 2;
      /// <summary>
      /// The height is 96 × 20 = 1920, so this is −960, centering the line on y = 0.
      /// </summary>
      public const int RADAR_SCAN_LINE_Y_COORD = 0 - RADAR_SCAN_LINE_HEIGHT / 2;
      public const int RADAR_SCAN_LINE_Z_COORD = 0;
      public const int RADAR_SCAN_LINE_HEIGHT = RADAR_SCOPE_CELL_SIZE * RADAR_SCOPE_CELLS_NUM_ROWS;

      /// <summary>
      /// −320 − 1920 = −2240, which gives a band 1920 units tall, the same height as the radar
      /// grid.
      /// </summary>
      public const int CLICK_MIN_Y_COORD = CLICK_MAX_Y_COORD - RADAR_SCOPE_CELL_SIZE * RADAR_SCOPE_CELLS_NUM_ROWS;
      public const int CLICK_MAX_Y_COORD = -320;
      private const float REFERENCE_PIVOT = 0.5f;

      // ---
      public static int FromScreenXCoordToNormalizedXCoord(float xCoord) {
         // Result is truncated to int; for example, x = 540 on a 1080-wide screen gives 1440 × 0.5
         // = 720.
         return (int)(SCREEN_X_SIZE * (xCoord / Screen.width));
      }

      // ---
      public static int FromScreenYCoordToNormalizedYCoord(float yCoord) {
         // On a 1080x2160 screen SCREEN_Y_SIZE is 2880, so y = 1080 maps to 1440.
         return (int)(SCREEN_Y_SIZE * (yCoord / Screen.height));
      }

      // ---
      public static int FromXCoordToScreenXCoord(float xCoord) {
         // Inverse of FromScreenXCoordToNormalizedXCoord, truncated to int: 720 on a 1080-wide
         // screen gives 540.
         return (int)(Screen.width * (xCoord / SCREEN_X_SIZE));
      }

      // ---
      public static int FromYCoordToScreenYCoord(float yCoord) {
         return (int)(Screen.height * (yCoord / SCREEN_Y_SIZE));
      }

      // ---
      public static Vector2 GetPositionAtScreenCoordFullScreenParent(Vector2 screenCoords, GameObject objectToPut) {
         // Moves the point by how far the object's pivot sits from its center, scaled by size and
         // localScale, so the object's center lands on the point; with pivot (0,1), size 100x50
         // and scale 1, the result is x − 50, y + 25.
         RectTransform rectToPutTransform = objectToPut.GetComponent<RectTransform>();
         return new Vector2(screenCoords.x + (rectToPutTransform.pivot.x - REFERENCE_PIVOT) * rectToPutTransform.sizeDelta.x * rectToPutTransform.localScale.x,
                            screenCoords.y - (REFERENCE_PIVOT - rectToPutTransform.pivot.y) * rectToPutTransform.sizeDelta.y * rectToPutTransform.localScale.y);
      }

      // ---
      public static Vector2 GetLocalPositionAtScreenCoordFullScreenParent(Vector2 screenCoords) {
         // Subtracts half the reference width (720) from x and adds half of the fixed 2960 height
         // (1480) to y.
         return new Vector2(screenCoords.x - SCREEN_X_SIZE / 2, screenCoords.y + WQHD_PLUS_Y_SIZE / 2);
      }
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class PlayerPrefsSettings {
      public const string SOUNDS_VOLUME_KEY_FLOAT = "SoundsVolume";
      public const string SOUNDS_ACTIVE_KEY_INT = "Sounds";

      public const string HS_PREVIOUS_PLAYER_NAME_KEY_STRING = "HighScorePreviousPlayerName";
      public const string HS_NAME_KEY_PREFIX_STRING = "LocalHighScorePlayerName";
      public const string HS_SCORE_KEY_PREFIX_INT = "LocalHighScorePlayerScore";
      public const string HS_TIME_KEY_PREFIX_FLOAT = "LocalHighScorePlayTime";

      public const string TRY_LOGIN_AT_SCENE_LOAD_KEY_INT = "OnlinePlayAutoLogin";
      public const string LOCAL_PLAYER_ID_PREFIX = "LocalPlay";

      public const string FLAK_AMMO_MAGAZINE_CREDIT_SUFFIX_KEY_INT = "Credit";
      public const string FLAK_AMMO_MAGAZINE_AMMO_TYPE_SUFFIX_KEY_INT = "AmmoQty";

      public const string ACHIEVEMENT_FIRST_BLOOD_SUFFIX_KEY_BOOL = "FirstBloodAchieved";

      public const string ACHIEVEMENT_TOP_SCORER_50_SUFFIX_KEY_BOOL = "TopScorer50Achieved";
      public const string ACHIEVEMENT_TOP_SCORER_100_SUFFIX_KEY_BOOL = "TopScorer100Achieved";
      public const string ACHIEVEMENT_TOP_SCORER_150_SUFFIX_KEY_BOOL = "TopScorer150Achieved";
      public const string ACHIEVEMENT_TOP_SCORER_200_SUFFIX_KEY_BOOL = "TopScorer200Achieved";

      public const string ACHIEVEMENT_SHARPSHOOTER_10_SUFFIX_KEY_BOOL = "Sharpshooter10Achieved";
      public const string ACHIEVEMENT_SHARPSHOOTER_20_SUFFIX_KEY_BOOL = "Sharpshooter20Achieved";
      public const string ACHIEVEMENT_SHARPSHOOTER_50_SUFFIX_KEY_BOOL = "Sharpshooter50Achieved";
      public const string ACHIEVEMENT_SHARPSHOOTER_100_SUFFIX_KEY_BOOL = "Sharpshooter100Achieved";

      /// <summary>
      /// HasKey is checked first so that an absent key returns the caller's default instead of the
      /// built-in PlayerPrefs default.
      /// </summary>
      public static string GetStringPlayerPrefs(string keyName, string defaultValue) {
         if (PlayerPrefs.HasKey(keyName)) {
            return PlayerPrefs.GetString(keyName);
         }

         return defaultValue;
      }

      public static bool GetBoolPlayerPrefsFromIntKey(string keyName, bool defaultValue) {
         if (PlayerPrefs.HasKey(keyName)) {
            // Any nonzero stored int reads as true.
            return (0 == PlayerPrefs.GetInt(keyName)) ? false : true;
         }

         return defaultValue;
      }

      public static float GetFloatPlayerPrefs(string keyName, float defaultValue) {
         if (PlayerPrefs.HasKey(keyName)) {
            return PlayerPrefs.GetFloat(keyName);
         }

         return defaultValue;
      }

      public static int GetIntPlayerPrefs(string keyName, int defaultValue) {
         if (PlayerPrefs.HasKey(keyName)) {
            return PlayerPrefs.GetInt(keyName);
         }

         return defaultValue;
      }

      public static void SetStringPlayerPrefs(string keyName, string value) {
         PlayerPrefs.SetString(keyName, value);
      }

      /// <summary>
      /// Booleans are stored as 1 for true and 0 for false.
      /// </summary>
      public static void SetBoolPlayerPrefsIntoIntKey(string keyName, bool value) {
         PlayerPrefs.SetInt(keyName, value ? 1 : 0);
      }

      public static void SetFloatPlayerPrefs(string keyName, float value) {
         PlayerPrefs.SetFloat(keyName, value);
      }

      public static void SetIntPlayerPrefs(string keyName, int value) {
         PlayerPrefs.SetInt(keyName, value);
      }
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class HighScoreReferences {
      public const int LOCAL_HIGH_SCORES_NUM_ENTRIES = 10;

      public const string GENERIC_PLAYER_NAME = "Player";
      public const string DEFAULT_PLAYER_NAME = "Not set";
      public const int DEFAULT_SCORE = 0;
      public const float DEFAULT_PLAY_TIME = 0.0f;
      public const int NO_HIGH_SCORE = -1;

      private const int SCORE_FONT_SIZE = 80;

      public static int HighScoreFontSize {
         get {
            // Scales the 80-point base size by the physical width over 1440: a 1080-wide screen
            // gives 60 and a 720-wide screen gives 40.
            return (int)(Screen.width / (float)Common_StaticData.MiscellaneousGameSizes.SCREEN_X_SIZE * SCORE_FONT_SIZE);
         }
      }
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public sealed class AdsReferences {
      public const float INTERSTITIAL_ADS_PREP_DELAY_S = 5.0f;
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class Levels {
      public const string MAIN_MENU = "MainMenu";
      public const string SINGLE_PLAYER = "SinglePlayer";
      public const string HOW_TO_PLAY = "HowToPlay";
      public const string CREDITS = "Credits";
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class MiscellaneousGameTimings {
      /// <summary>
      /// At 180 degrees per second, a half turn takes one second.
      /// </summary>
      public const float FLAK_BATTERY_ROTATION_SPEED_DEG_PER_S = 180.0f;

      public const float DEFAULT_FLAK_BULLET_SPEED_COORDS_PER_S = 2360.0f;
      /// <summary>
      /// Twice the default speed: 4720 coordinate units per second.
      /// </summary>
      public const float FAST_FLAK_BULLET_SPEED_COORDS_PER_S = DEFAULT_FLAK_BULLET_SPEED_COORDS_PER_S * 2.0f;
      
      public const float DEFAULT_FLAK_CANNON_RELOAD_TIME_S = 2.0f;

      public const float SOUNDS_WAIT_S = 0.5f;

      public const float INTERSTITIAL_ADS_PREP_DELAY_S = 5.0f;

      public const float CLICK_INTERVAL_FOR_TAP_S = 0.4f;
   }

   // -------------------------------------------------------------------------
   // -------------------------------------------------------------------------

   public static class SoundsReferences {
      public const float SOUNDS_WAIT_S = 0.5f;
   }

}
