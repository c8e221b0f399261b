/*
 * Persistent root controller for the game. Awake caches the UI controller and requests startup
 * services. Start makes sure a place is loaded, wires in-app purchase events and ensures one more
 * persistent controller exists. Update turns the Escape key into a layered back action: it closes
 * an open side card first, then an open shop, and otherwise closes dialogues and navigates by
 * place type. Unity pause and resume are relayed through the OnPause and OnResume delegates, and
 * sprite collections can be registered into a set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaLin;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Atlas;
using Game.Code.Core.UI.UIScripts.Table;
using Libs.InAppPurchases;
using UnityEngine;

namespace Game.Code.Core
{
  public class GameController : MonoSingletonPersistent<GameController>
  {
    public GameObject cardContainer;
    public GameObject menuContainer;
    public GameObject upperLeftAnchor;
    public Camera UiCamera;
    public tk2dFontData Unicode;
    public tk2dFontData Latin;
    private UIController _UIController;
    public Action OnResume;
    public Action OnPause;

    private HashSet<tk2dSpriteCollectionData> collectionDatas = new HashSet<tk2dSpriteCollectionData>();

    [UsedImplicitly]
    protected override void Awake()
    {
      base.Awake();
      // Cached for Update, which walks its side cards whenever Escape is pressed.
      this._UIController = MonoSingletonPersistent<UIController>.Instance;

      AutoSerializedAsset<AGAnalytics>.GetInstance();

      int num_applications_executed = ApplicationData.ApplicationExecutions;

      // Logs only on the first recorded run.
      if (num_applications_executed == 1)
        Debug.Log ("The app was just ran for the: " + num_applications_executed + "th time.");
    }

    void Start()
    {
      this.ReloadBaseContent();

      // The purchase asset may be absent, so events are injected only when it exists.
      if(AutoSerializedAsset<AGInApp>.Asset != null) {

        AutoSerializedAsset<AGInApp>.Asset.InjectEvents(Game.Code.Core.AppData.InAppEventHandler.Instance);
      }

      MonoSingletonPersistent<WappierController>.MakeSureExists();
    }

    public void ReloadBaseContent()
    {
      PlayerData data = MonoSingleton<PlayerData>.GetInstance();
      Egg egg = MonoSingleton<PlayerData>.GetInstance().CurrentEgg;

      // Home is loaded only when no place is loaded yet, so a place that is already open is kept.
      if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace == null)
        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlace("Home");
    }

    #region Monobehavior Callbacks

    public void Update()
    {
      if (Input.GetKeyDown (KeyCode.Escape))
      {

        // Only the first opened side card is closed, and the return stops this same press from
        // also closing a shop or changing place.
        foreach (var sideCard in this._UIController.SideCards.Values)
        {
          if (sideCard.IsOpened)
          {
            sideCard.IsOpened = false;
            return;
          }
        }

        // An open shop takes the press, so places change only when no shop is open.
        if (TableShop.LastestShop != null)
        {

          TableShop.LastestShop.Close();
        }
        else
        {

          foreach (var dialogue in Dialogue.Dialogues)
            dialogue.Close();

          // From a minigame, back returns to the Playground with its games list open. On the main
          // menu it quits, and the debug menu goes to the main menu. Any other place goes Home.
          if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type == Place.PlaceType.Minigame)
            MonoSingletonPersistent<ContentHandler>.Instance.LoadPlace("Playground").GetComponent<Playground>().OpenGames();
          else if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type == Place.PlaceType.MainMenu)
            Application.Quit();
          else if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type == Place.PlaceType.DebugMenu)
            MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("MainMenu");
          else
            MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Home");
        }
      }
    }
    #endregion

    #region Pause Callbacks

    private void OnApplicationPause(bool pauseStatus)
    {
      // Unity passes true on pause and false on resume, and each delegate is invoked only if
      // something has subscribed.
      if (pauseStatus)
      {
        if (OnPause != null)
          OnPause();
      }
      else if (OnResume != null)
      {
          OnResume();
      }
    }
    #endregion

    internal void RegisterCollection (tk2dSpriteCollectionData d)
    {
      // Each collection is stored once, so a repeat registration leaves the set unchanged.
      if (!this.collectionDatas.Contains (d))
      {

        this.collectionDatas.Add (d);
      }
    }
  }
}
