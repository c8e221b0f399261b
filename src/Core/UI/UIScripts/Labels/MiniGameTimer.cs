/*
 * Counts down the seconds left on the last activated minigame in the text mesh on the same object.
 * This class only reads the minigame; it never sets it. When the time runs out, it either closes
 * its dialogue or clears the label, depending on destroyDialogueOnRunOff.
 */
using Game.Code.Core.AppData.Management;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Spawners;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Labels
{
    public class MiniGameTimer : MonoBehaviour
    {
        private tk2dTextMesh label;

        [SerializeField]
        private Dialogue dialogue;

        [SerializeField]
        private bool destroyDialogueOnRunOff = true;
        // Use this for initialization
        [UsedImplicitly]
        private void Start()
        {
            // The label must sit on the same GameObject as this script.
            label = GetComponent<tk2dTextMesh>();
        }
	
        // Update is called once per frame
        [UsedImplicitly]
        void FixedUpdate()
        {
            if (Game.Code.Core.Content.Places.Games.Minigame.lastActivatedMinigame == null)
            {
                return;
            }

            if (Game.Code.Core.Content.Places.Games.Minigame.lastActivatedMinigame.tsdifference.TotalSeconds > 0)
            {
                // Example: 12.7 seconds left shows "12sec".
                label.text = string.Empty + (int) Game.Code.Core.Content.Places.Games.Minigame.lastActivatedMinigame.tsdifference.TotalSeconds + "sec";
                label.ForceBuild();
            }
            else
            {
                if (destroyDialogueOnRunOff)
                {
                    // A question dialogue is answered No before it is destroyed, so its No
                    // handling runs on timeout.
                    if (dialogue._dialogueType == Dialogue.DialogueType.Question)
                    {
                        dialogue.ClickNo();
                    }

                    Destroy(dialogue.gameObject);
                }
                else
                {
                    // The label is only cleared and rebuilt once, while it still holds text.
                    if (label.text != string.Empty)
                    {
                        label.text = string.Empty;
                        label.ForceBuild();
                    }
                }
            }
        }
    }
}
