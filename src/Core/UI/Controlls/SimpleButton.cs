/*
 * Handlers for UI buttons. Most load a place through ContentHandler and play a click sound, and
 * some skip the load while a TableShop is open. The main menu play button chooses between starting
 * the first-run tutorial, finishing an unfinished tutorial and going Home. Other handlers toggle a
 * settings panel, open an external page and log an analytics event, or take a throttled photo of
 * the selected creature, which is shown in a viewer after a delay. ButtonColor and Text rebuild
 * their sprite or text mesh after each set so the change is visible.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Atlas;
using Game.Code.Core.UI.UIScripts.Table;
using SoundEffects;
using UnityEngine;
using System;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.UI.Controlls
{
  public class SimpleButton : MonoBehaviour
  {

    [SerializeField]
    private tk2dSlicedSprite _ss = null;
    [SerializeField]
    private tk2dTextMesh _tm = null;
    [SerializeField]
    private BoxCollider _col = null;

    [SerializeField]
    private GameObject _objectToDestroy = null;
    [SerializeField]
    private OnEnableScale _onEnableScale = null;

    /// <summary>
    /// System time of the last photo taken, checked against the 5 unit window in TakePhoto; it
    /// starts at 0.
    /// </summary>
    private float LastPhotoTookAt;

    public Color ButtonColor
    {
      get
      {
        return _ss.color;
      }
      set
      {
        _ss.color = value;
        _ss.ForceBuild();
      }
    }

    public string Text
    {
      get
      {
        return _tm.text;
      }
      set
      {
        _tm.text = value;
        _tm.ForceBuild();
      }
    }

    public void OpenPlaygroundWithShop()
    {
      // Requires Minigame.lastActivatedMinigame to be set.
      Minigame.lastActivatedMinigame.ResetTimer();
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlace("Playground").GetComponent<Playground>().OpenGames();
      foreach (var dialogue in Dialogue.Dialogues)
        dialogue.Close();

      // Advances the tutorial from step 2 to step 3, and only while the tutorial is running.
      if (ApplicationData.IsTutorial && MonoSingletonPersistent<Tutorial>.Instance.PlaygroundState == 2)
      {
        MonoSingletonPersistent<Tutorial>.Instance.PlaygroundState = 3;
      }
    }

    public void OpenPlayground()
    {
      // While a shop is open the current place stays, but the click sound still plays.
      if (TableShop.LastestShop == null)
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Playground");

      SoundManager.GetInstance().Play("ButtonClick");
    }

    #region New Bathroom

    public void OpenBathroom()
    {
      // Unlike the other place buttons, this one does not check for an open shop.
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Bathroom");

      SoundManager.GetInstance().Play("ButtonClick");
    }

    #endregion

    public void OpenRestaurant()
    {
      if (TableShop.LastestShop == null)
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Restaurant");
        
      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void OpenHospital()
    {
      if (TableShop.LastestShop == null)
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Hospital");

      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void OpenHome()
    {
      if (TableShop.LastestShop == null)
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Home");

      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void OpenGetCoins()
    {
      MonoSingletonPersistent<InAppTableShop>.Instance.gameObject.SetActive(true);

      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void OpenAlbum()
    {
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Album");

      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void MainMenuPlay()
    {
      SoundManager.GetInstance().Play("ButtonClick");

      // The first branch runs on the first recorded run with the tutorial at its start. The second
      // only marks an unfinished tutorial as finished and loads no place here. Otherwise the
      // player goes Home.
      if (ApplicationData.ApplicationExecutions == 1 && MonoSingletonPersistent<Tutorial>.Instance.CurrentState == Tutorial.TutorialPhase.Start)
      {
        // The delegate handed over here enables the current egg and marks it just bought. It sets
        // health 90, hunger 80 and fun 80, then loads the creature selection dialogue.
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("EggShop", new Action(delegate()
        {
          MonoSingleton<PlayerData>.Instance.CurrentEgg.enabled = true;
          MonoSingleton<PlayerData>.Instance.CurrentEgg.JustBought();
          MonoSingleton<PlayerData>.Instance.CurrentEgg._health = 90;
          MonoSingleton<PlayerData>.Instance.CurrentEgg._hunger = 80;
          MonoSingleton<PlayerData>.Instance.CurrentEgg._fun = 80;
          Prefabs.Load("UI/Dialogues/SelectCreatureDialogue");
        }
                       ));
      }
      else if (MonoSingletonPersistent<Tutorial>.Instance.CurrentState < Tutorial.TutorialPhase.Finished)
      {
        MonoSingletonPersistent<Tutorial>.Instance.CurrentState = Tutorial.TutorialPhase.Finished;
      }
      else
      {

        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Home", new Action(delegate()
        {
          MonoSingleton<PlayerData>.Instance.CurrentEgg.enabled = true;
        }
                       ));

        // With SelectedCreatureToHatch at -1 the egg is reset with a zero delay. The coroutine
        // runs on this button, so it stops if this object is disabled or destroyed.
        if (MonoSingleton<PlayerData>.Instance.SelectedCreatureToHatch == -1)
        {
          base.StartCoroutine(MonoSingleton<PlayerData>.Instance.ResetEgg(0f));
        }
      }
    }

    public void MainSettings()
    {
      // The panel's active state decides between closing and opening, so one button toggles it.
      if (_onEnableScale.gameObject.activeSelf)
      {
        _onEnableScale.Close();
      }
      else
      {
        _onEnableScale.Open();
      }

      SoundManager.GetInstance().Play("ButtonClick");
    }

    public void MainMoreGames()
    {

      var url = MonoSingletonPersistent<NetworkConfig>.Instance.GetValue("url_more");
      // The network value is used when present; a null value falls back to the fixed page.
      if (url != null)
        Application.OpenURL(url);
      else
        Application.OpenURL("http://www.games.example/");

      SoundManager.GetInstance().Play("ButtonClick");

      // Analytics
      var ev = new AnalyticsEvent("ClickOn:MoreGames");
      GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(ev);
    }

    private void TakePhoto()
    {
      // At most one photo per 5 units of system time. A press inside that window does nothing at
      // all. The loading overlay shows only when a photo is really taken, since only then does
      // OpenScreenShot hide it again.
      if (TimeManagment.GetSystemTime() - LastPhotoTookAt > 5)
      {
        LastPhotoTookAt = TimeManagment.GetSystemTime();

        SoundManager.GetInstance().Play("Photo");

        // Without a current egg and a selected creature, the sound still plays and the time window
        // still restarts, but no photo is taken.
        if (MonoSingleton<PlayerData>.Instance.CurrentEgg != null && MonoSingleton<PlayerData>.Instance.SelectedCreature != null)
        {
          MonoSingletonPersistent<Loading>.Instance.Show();
          MonoSingleton<PlayerData>.Instance.SelectedCreature.TakeNewScreenShot();

          // Analytics
          var ev = new AnalyticsEvent("ClickOn:TakePhoto");
          GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(ev);

          // The viewer index is the screenshot count minus one, read right after
          // TakeNewScreenShot; with three shots it is 2.
          StartCoroutine(this.OpenScreenShot(MonoSingleton<PlayerData>.Instance.SelectedCreature.AmountOfScreenShots() - 1, MonoSingleton<PlayerData>.Instance.SelectedCreature));
        }
      }
    }

    private IEnumerator OpenScreenShot(int ptr, Creature creature)
    {
      // WaitForSeconds uses scaled time, so a time scale of 0 keeps the loading overlay up.
      yield return new WaitForSeconds(2.5f);

      ScreenShotViewer screenShotViewer = ScreenShotViewer.Open();
      screenShotViewer.Creature = creature;
      screenShotViewer.Ptr = ptr;

      // Hides the overlay that TakePhoto showed.
      MonoSingletonPersistent<Loading>.Instance.Hide();
    }
  }
}
