/*
 * Map side card whose buttons close the card and then load the chosen place. The map transform is
 * shifted sideways every frame according to the screen's aspect ratio.
 */
using Game.Code.Core.Content;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;

namespace Game.Code.Core.UI.Controlls
{
  public class Map : MonoSingletonPersistent<Map>
  {

    public SideCard _card;
    public Transform map;
    public float Ratio = 1.0f;

    public void ClickOnHome()
    {
      _card.IsOpened = false;
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Home");
    }

    public void ClickOnRestaurant()
    {
      _card.IsOpened = false;
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Restaurant");
    }

    public void ClickOnPlayground()
    {
      _card.IsOpened = false;
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Playground");
    }

    public void ClickOnHospital()
    {
      _card.IsOpened = false;
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("Hospital");
    }

    public void ClickOnEggshop()
    {
      _card.IsOpened = false;
      MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("EggShop");
    }

    void LateUpdate()
    {

      // x grows linearly with width over height times Ratio; at 1920 by 1080 with Ratio 1, x is
      // about 1.471. y and z are kept.
      map.localPosition = new Vector3(.8274846f * ((float)Screen.width / Screen.height) * Ratio, map.localPosition.y, map.localPosition.z);
    }
  }
}
