/*
 * During the tutorial, shows an egg explanation bubble in the egg shop once the tutorial reaches
 * AccessShop, creating it again only if the previous bubble is gone.
 */
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places;
using Game.Code.Core.UI.UIScripts.Tutorial;
using UnityEngine;

public class TutorialBubbleEggShop : MonoBehaviour {

    TutorialBubble _bubble0;
    TutorialBubble _bubble1;

    void Start()
    {
        enabled = ApplicationData.IsTutorial;
    }

    void FixedUpdate ()
    {
        if (Tutorial.Instance.CurrentState == TutorialState.AccessShop && _bubble0 == null && Game.Code.Core.Content.ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.EggShop)
        {
            _bubble0 = TutorialBubble.CreateBubble("Takhle vypadám jako vajíčko. Můj vzhled můžeš tady v obchodě kdykoliv během mého vývoje nastavit podle libosti pomocí voleb v horní části obrazovky.", transform, new Vector3(-0.05f, 0.2f, -10f));
            _bubble0.setWidth(700);
            // Reparents the bubble to the current place, so it no longer follows this object's
            // transform.
            _bubble0.transform.parent = Game.Code.Core.Content.ContentHandler.Instance.CurrentPlace.transform;
        }
    }
}
