/*
 * Binds a sound on/off button and a volume slider to a Common_SoundsHandler. Start copies the
 * handler's state into the button sprite and slider, and the two public methods push user changes
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Common_SoundsButtonsHandler : MonoBehaviour {
   public Sprite soundsOnImageM;
   public Sprite soundsOffImageM;
   public Button soundsButtonM;
   public Slider soundsVolumeSliderM;

   public Common_SoundsHandler soundsHandler;

   void Awake() {

   }


   void Start() {
      soundsButtonM.image.sprite = soundsHandler.CanPlaySounds ? soundsOnImageM : soundsOffImageM;
      soundsVolumeSliderM.value = soundsHandler.SoundsVolume;
   }

   public void ToggleSounds() {
      soundsHandler.CanPlaySounds = !soundsHandler.CanPlaySounds;
      soundsButtonM.image.sprite = soundsHandler.CanPlaySounds ? soundsOnImageM : soundsOffImageM;
      // The click is audible only when sounds were just turned on, because PlayClickSound checks
      // the new setting.
      soundsHandler.PlayClickSound();
   }

   public void UpdateSoundsVolume() {
      soundsHandler.SoundsVolume = soundsVolumeSliderM.value;
   }
}
