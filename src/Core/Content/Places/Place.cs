using Game.Code.Core.AppData;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;

namespace Game.Code.Core.Content.Places
{
    /// <summary>
    /// Root of every place prefab under "Content/Places/". The light is per visit; the ad banner
    /// follows AdsEnabled unless the player has bought the ads off.
    /// </summary>
    public class Place : MonoBehaviour
    {
        public enum PlaceType
        {
            Home,
            Restaurant,
            Hospital,
            Tank,
            EggShop,
            Minigame,
            MainMenu,
            DebugMenu
        }

        public PlaceType type;
        public bool lightOn = true;
        protected bool AdsEnabled = true;

        protected virtual void Start()
        {
        }

        /// <summary>
        /// The banner is written only on change, since SelectCreatureDialogue writes it too.
        /// </summary>
        private void Update()
        {
            if (!MonoSingletonPersistent<AdSingleton>.IsNull)
            {
                var ad = MonoSingletonPersistent<AdSingleton>.Instance.GetComponent<AdMob.AdSpace>();
                bool show = AdsEnabled && !PlayerData.Instance.InAppAdsRemoval;
                if (ad.enabled != show)
                {
                    ad.enabled = show;
                }
            }
        }

        /// <summary>
        /// Hidden at once, so the next place loaded in this frame is the only one seen, and destroyed
        /// at the end of the frame.
        /// </summary>
        public void Displace()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        /// <summary>
        /// Loads the Playground at once, with no transition, and opens its games list.
        /// </summary>
        public static void LoadPlayGroundWithMenu()
        {
            ContentHandler.Instance.LoadPlace("Playground").GetComponent<Playground>().OpenGames();
        }
    }
}
