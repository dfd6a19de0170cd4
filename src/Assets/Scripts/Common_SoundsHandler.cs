/*
 * Plays game sound effects through one AudioSource, using an on/off setting and a volume that are
 * read from PlayerPrefs once and written back when changed. Each one-shot effect first stops
 * whatever the source is playing, which also ends the looping turret sound. The turret sound is
 * instead assigned as the source's clip and looped until StopPlayingRotatingTurretSound resets the
 * source. Volume is stored as a linear 0–1 value and shaped by a power curve before it reaches the
 * source.
 */
using UnityEngine;

public class Common_SoundsHandler : MonoBehaviour {
   public AudioClip clickSoundM;
   public AudioClip cannonFireSoundM;
   public AudioClip bulletHitExplosionSoundM;
   public AudioClip bulletMissExplosionSoundM;
   public AudioClip rotatingTurretSoundM;
   public AudioClip aircraftBombingSoundM;

   public AudioSource soundsSourceM;

   private object _initLockM = new object();
   private bool _canPlaySoundsM = false;
   private bool _initializedM = false;
   private float _soundsVolumeM = 1.0f;

   private bool _isPlayingRotatingTurretSound = false;

   /// <summary>
   /// Set is the base-4 logarithm of 10, about 1.661, so a stored volume v is played at v^1.661;
   /// Get, about 0.602, is the inverse exponent.
   /// </summary>
   private class Exponents {
      // Fixed at 4.
      public static readonly float Set = Mathf.Log(10, 4);
      public static readonly float Get = 1 / Set;
   }
 
   private class SoundNormalizer {
      /// <summary>
      /// Inputs are clamped to 0–1 first; for example 0.5 becomes 0.5^1.661 ≈ 0.316.
      /// </summary>
      public static float NormalizeDb(float fromPercent) {
         return Mathf.Pow(Mathf.Clamp01(fromPercent), Exponents.Set);
      }
      /// <summary>
      /// Undoes NormalizeDb for values in 0–1, with no clamping: 0.316^0.602 ≈ 0.5.
      /// </summary>
      public static float NormalizePercent(float fromdB) {
         return Mathf.Pow(fromdB, Exponents.Get);
      }
   }

   void Awake() {

   }


   void Start() {
      Init();
   }

   void Update() {

   }

   /// <summary>
   /// Loads settings only once; the flag lets the property accessors call this before Start without
   /// reading the values again. Without stored keys, sounds are on and the volume is 0.5.
   /// </summary>
   private void Init() {
      lock(_initLockM) {
         if (!_initializedM) {
            _initializedM = true;
            _canPlaySoundsM = Common_StaticData.PlayerPrefsSettings.GetBoolPlayerPrefsFromIntKey(Common_StaticData.PlayerPrefsSettings.SOUNDS_ACTIVE_KEY_INT, true);
            _soundsVolumeM = Common_StaticData.PlayerPrefsSettings.GetFloatPlayerPrefs(Common_StaticData.PlayerPrefsSettings.SOUNDS_VOLUME_KEY_FLOAT, 0.5f);
         }
      }
   }

   public bool CanPlaySounds {
      get {
         Init();
         return _canPlaySoundsM;
      }
      set {
         Init();
         _canPlaySoundsM = value;
         Common_StaticData.PlayerPrefsSettings.SetBoolPlayerPrefsIntoIntKey(Common_StaticData.PlayerPrefsSettings.SOUNDS_ACTIVE_KEY_INT, _canPlaySoundsM);
      }
   }

   public float SoundsVolume {
      get {
         Init();
         return _soundsVolumeM;
      }
      set {
         _soundsVolumeM = value;
         Common_StaticData.PlayerPrefsSettings.SetFloatPlayerPrefs(Common_StaticData.PlayerPrefsSettings.SOUNDS_VOLUME_KEY_FLOAT, _soundsVolumeM);

         soundsSourceM.volume = SoundNormalizer.NormalizeDb(_soundsVolumeM);

         if (null != soundsSourceM) {
            soundsSourceM.volume = SoundNormalizer.NormalizeDb(_soundsVolumeM);
         }
      }
   }

   public void PlayClickSound() {
      if (_canPlaySoundsM) {
         // The shaped volume is passed as PlayOneShot's scale, which Unity multiplies with the
         // source's own volume.
         soundsSourceM.PlayOneShot(clickSoundM, SoundNormalizer.NormalizeDb(_soundsVolumeM));
      }
   }

   public void PlayCannonFireSound() {
      if (null != cannonFireSoundM) {
         if (_canPlaySoundsM) {
            // Stopping here also cuts off the looping turret sound, so its flag is cleared to let
            // StartPlayingRotatingTurretSound start it again later.
            if (soundsSourceM.isPlaying)
            {
                soundsSourceM.Stop();
                _isPlayingRotatingTurretSound = false;
            }
            soundsSourceM.PlayOneShot(cannonFireSoundM, SoundNormalizer.NormalizeDb(_soundsVolumeM));
         }
      }
   }

   public void PlayBulletHitExplosionSound() {
      if (null != bulletHitExplosionSoundM) {
         if (_canPlaySoundsM) {
            if (soundsSourceM.isPlaying)
            {
                soundsSourceM.Stop();
                _isPlayingRotatingTurretSound = false;
            }
            soundsSourceM.PlayOneShot(bulletHitExplosionSoundM, SoundNormalizer.NormalizeDb(_soundsVolumeM));
         }
      }
   }

   public void PlayBulletMissExplosionSound() {
      if (null != bulletMissExplosionSoundM) {
         if (_canPlaySoundsM) {
            if (soundsSourceM.isPlaying)
            {
                soundsSourceM.Stop();
                _isPlayingRotatingTurretSound = false;
            }
            soundsSourceM.PlayOneShot(bulletMissExplosionSoundM, SoundNormalizer.NormalizeDb(_soundsVolumeM));
         }
      }
   }

   public void PlayAircraftBombingSound() {
      if (null != aircraftBombingSoundM) {
         if (_canPlaySoundsM) {
             if (soundsSourceM.isPlaying)
             {
                 soundsSourceM.Stop();
                 _isPlayingRotatingTurretSound = false;
             }
             soundsSourceM.PlayOneShot(aircraftBombingSoundM, SoundNormalizer.NormalizeDb(_soundsVolumeM));
         }
      }
   }

   public void StartPlayingRotatingTurretSound() {
      // Repeated calls while the loop is already marked as playing do nothing, so the loop is not
      // restarted.
      if ((null != rotatingTurretSoundM) && !_isPlayingRotatingTurretSound) {
         if (_canPlaySoundsM) {
            if (soundsSourceM.isPlaying)
            {
               soundsSourceM.Stop();
            }
            _isPlayingRotatingTurretSound = true;
            soundsSourceM.clip = rotatingTurretSoundM;
            soundsSourceM.volume = SoundNormalizer.NormalizeDb(_soundsVolumeM);
            soundsSourceM.loop = true;
            soundsSourceM.Play();
         }
      }
   }

   public void StopPlayingRotatingTurretSound() {
      // Clip, volume and loop are reset so that later one-shot effects play on a plain,
      // non-looping source.
      if (_isPlayingRotatingTurretSound) {
         _isPlayingRotatingTurretSound = false;
         soundsSourceM.Stop();
         soundsSourceM.clip = null;
         soundsSourceM.volume = SoundNormalizer.NormalizeDb(_soundsVolumeM);
         soundsSourceM.loop = false;
      }
   }
}
