/*
 * Shows the seconds left on the last activated minigame. When none has been recorded, it takes the
 * Minigame component of the current place, if there is one. Once the time has run out, it turns
 * ObjectToDisable off and ObjectToEnable on.
 */
using Game.Code.Core.AppData.Data;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Spawners;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Labels
{
     public class MiniGamePrice : MonoBehaviour
     {
         public tk2dTextMesh label;
         public GameObject ObjectToDisable;
         public GameObject ObjectToEnable;

         [UsedImplicitly]
         void FixedUpdate()
         {
             if (Minigame.lastActivatedMinigame == null)
             {
                 if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace != null)
                 {
                     if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.GetComponent<Minigame>() != null)
                     {
                         // Sets the static that MiniGameTimer also reads.
                         Minigame.lastActivatedMinigame = MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.GetComponent<Minigame>();
                     }
                 }
             }

             // With no minigame to show, there is nothing to count down.
             if (Minigame.lastActivatedMinigame == null)
             {
                 return;
             }

             if (Minigame.lastActivatedMinigame.tsdifference.TotalSeconds > 0)
             {
                if (label != null)
                 {
                     // The seconds are truncated, so 4.9 shows as "4"; the label is only written
                     // when that number changes.
                     if (label.text != string.Empty + (int) Minigame.lastActivatedMinigame.tsdifference.TotalSeconds)
                     {
                         label.text = string.Empty + (int) Minigame.lastActivatedMinigame.tsdifference.TotalSeconds;
                     }
                 }
             }
             else
             {
                 // At zero or below, the two objects are swapped on every fixed step.
                 ObjectToDisable.SetActive(false);
                 ObjectToEnable.SetActive(true);
             }
         }
     

	}
}
