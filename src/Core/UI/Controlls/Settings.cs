/*
 * Settings panel that flips the music and sound flags on the shared SoundManager and shows a
 * disabled overlay for each flag that is off. Start sets the overlays once, and FixedUpdate keeps
 * them in step with the flags, so changes made elsewhere also show.
 */
using Game.Code.Core.Content;
using Game.Code.Core.UI.UIScripts;
using SoundEffects;
using UnityEngine;
using Libs.InAppPurchases;

namespace Game.Code.Core.UI.Controlls
{
  public class Settings : MonoBehaviour
  {

    public GameObject MusicDisable;
    public GameObject SoundDisable;

    void Start()
    {
      bool soundValue = SoundManager.GetInstance().soundEnabled;
      SoundDisable.SetActive(!soundValue);

      soundValue = SoundManager.GetInstance().musicEnabled;
      MusicDisable.SetActive(!soundValue);
    }

    public void OnMusicButtonClick()
    {

      bool musicValue = SoundManager.GetInstance().musicEnabled;
      // Only the flag is flipped here; the overlay follows on the next FixedUpdate.
      SoundManager.GetInstance().musicEnabled = !musicValue;
    }

    public void OnSoundButtonClick()
    {

      bool soundValue = SoundManager.GetInstance().soundEnabled;
      SoundManager.GetInstance().soundEnabled = !soundValue;

    }

    public void OnHelpButtonClick()
    {
      Application.OpenURL("http://games.example/games");
    }

    public void OnMainMenuButtonClick()
    {

      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlace("MainMenu");
      // Needs a SideCard on this same object, which is closed after the main menu load is
      // requested.
      this.GetComponent<SideCard>().IsOpened = false;
    }

    public void RestorePurchasesClick() {
      AutoSerializedAsset<AGInApp>.Asset.RestorePurchases();
    }

    void FixedUpdate()
    {

      bool soundValue = SoundManager.GetInstance().soundEnabled;

      bool musicValue = SoundManager.GetInstance().musicEnabled;

      // SetActive is called only when an overlay disagrees with its flag.
      if (MusicDisable.activeSelf != !musicValue)
      {
        MusicDisable.SetActive(!musicValue);
      }
      if (SoundDisable.activeSelf != !soundValue)
      {
        SoundDisable.SetActive(!soundValue);
      }



    }
  }
}
