using System;
using System.Collections.Generic;
using Game.Code.Core.AppData;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// A modal message, loaded from "UI/Dialogues/" + the name of the factory that opens it. The
    /// factories register it in Dialogues and it leaves the list when destroyed, so Close may be
    /// called while the list is enumerated. Any answer closes it.
    /// </summary>
    public class Dialogue : MonoBehaviour
    {
        public enum DialogueType
        {
            Question,
            Notification
        }

        public static readonly List<Dialogue> Dialogues = new List<Dialogue>();

        public DialogueType _dialogueType;
        public event Action OnYes;

        [SerializeField] private tk2dTextMesh _text;
        [SerializeField] private tk2dTextMesh _score;
        [SerializeField] private tk2dTextMesh _highScore;
        [SerializeField] private GameObject _newRecord;

        public static Dialogue AskPlayer(string textKey)
        {
            return Open("AskPlayer", DialogueType.Question, textKey);
        }

        public static Dialogue Notify(string textKey)
        {
            return Open("Notify", DialogueType.Notification, textKey);
        }

        /// <summary>
        /// The prefab's own labels show the wait and price of Minigame.lastActivatedMinigame.
        /// </summary>
        public static Dialogue NotePlayerHasToWaitOrPay()
        {
            return Open("NotePlayerHasToWaitOrPay", DialogueType.Question, null);
        }

        /// <summary>
        /// The fun and coins are granted here and now, whatever becomes of the dialogue. gameOver
        /// only changes the title.
        /// </summary>
        public static Dialogue NotifyPlayerWonMinigame(int funReward, int coinReward, int score, int highScore, bool isNewRecord, bool gameOver = false)
        {
            PlayerData.Instance.CurrentEgg._fun += funReward;
            PlayerData.Instance.Currency += coinReward;

            var dialogue = Open("NotifyPlayerWonMinigame", DialogueType.Notification, gameOver ? "GAME-OVER" : "WELL-DONE");
            dialogue._score.text = string.Empty + score;
            dialogue._highScore.text = string.Empty + highScore;
            dialogue._newRecord.SetActive(isNewRecord);
            return dialogue;
        }

        /// <summary>
        /// A null textKey leaves the prefab's text as it is.
        /// </summary>
        protected static Dialogue Open(string prefabName, DialogueType type, string textKey)
        {
            var dialogue = Prefabs.Load("UI/Dialogues/" + prefabName).GetComponent<Dialogue>();
            dialogue._dialogueType = type;
            if (textKey != null)
            {
                dialogue._text.text = MonoSingletonPersistent<Localization>.Instance.GetValue(textKey);
            }
            Dialogues.Add(dialogue);
            return dialogue;
        }

        public void ClickYes()
        {
            if (OnYes != null)
            {
                OnYes();
            }
            Close();
        }

        public void ClickNo()
        {
            Close();
        }

        public void Close()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            Dialogues.Remove(this);
        }
    }
}
