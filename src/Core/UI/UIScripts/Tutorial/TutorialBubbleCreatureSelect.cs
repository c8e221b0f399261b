/*
 * Shows an introductory tutorial bubble above the creature whose sprite id is 0, wrapped at a
 * width of 600 and destroyed when clicked. That click also reaches the bubble's own handler, which
 * can advance a tutorial counter.
 */
using UnityEngine;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places;

namespace Game.Code.Core.UI.UIScripts.Tutorial
{
    public class TutorialBubbleCreatureSelect : MonoBehaviour
    {
        void Start()
        {
            if (GetComponent<tk2dSprite>().spriteId == 0)
            {
                TutorialBubble _bubble = TutorialBubble.CreateBubble("Ahoj, já jsem Timuko. Zvol si mě stisknutím tlačítka PLAY a já tě provedu světem Eggies.", transform, new Vector3(0f, 0.2f, -10f));
                _bubble.setWidth(600);
                _bubble.GetComponent<tk2dUIItem>().OnClick += () => Destroy(_bubble.gameObject);
            }
        }
    }
}
