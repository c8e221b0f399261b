using System.Collections.Generic;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;

namespace Game.Code.Core.UI
{
    /// <summary>
    /// Scene object with the UI-wide settings: what a minigame hides, the font of labels built at
    /// runtime, and the registered UI objects and side cards.
    /// </summary>
    public class UIController : MonoSingletonPersistent<UIController>
    {
        public List<GameObject> objectsDisabledWhileMinigame = new List<GameObject>();
        public tk2dFont globalFont;

        private readonly List<UIObject> _uiObjects = new List<UIObject>();
        private readonly Dictionary<UITypes, SideCard> _sideCards = new Dictionary<UITypes, SideCard>();

        /// <summary>
        /// Looked up on every read: SideCard's own Start hides UIObject.Start, so cards never
        /// register themselves.
        /// </summary>
        public Dictionary<UITypes, SideCard> SideCards
        {
            get
            {
                _sideCards.Clear();
                foreach (SideCard card in FindObjectsOfType(typeof(SideCard)))
                {
                    _sideCards[card.cardType] = card;
                }
                return _sideCards;
            }
        }

        public void AddUIObject(UIObject uiObject)
        {
            _uiObjects.Add(uiObject);
        }

        public void RemoveUIObject(UIObject uiObject)
        {
            _uiObjects.Remove(uiObject);
        }

        /// <summary>
        /// Silent, and leaves no lock: a card may open right after.
        /// </summary>
        public void CloseCards()
        {
            foreach (var card in SideCards.Values)
            {
                card.IsOpened = false;
            }
        }
    }
}
