/*
 * Starts the egg-catching round from the basket: the first OnDown while both arrow objects still
 * exist destroys them and calls StartMinigame, and once they are destroyed later calls do nothing.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.EggCatching
{
    public class BasketScript : MonoBehaviour
    {
        [SerializeField]
        private GameObject arrowLeft;
        [SerializeField]
        private GameObject arrowRight;
        
        [SerializeField]
        private EggCatchingMinigame minigame;
        
        void OnDown()
        {
            if(arrowLeft != null && arrowRight != null)
            {
                Destroy(arrowLeft);
                Destroy(arrowRight);
                minigame.StartMinigame();
            }
        }
    }
}
