using Game.Code.Core.Content.Characters;
using Game.Code.Core.UI.UIScripts.ScreenShots;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Atlas
{
    /// <summary>
    /// Full-screen browser of a creature's photos. It is a Dialogue, so Back and Close shut it.
    /// </summary>
    public class ScreenShotViewer : Dialogue
    {
        [SerializeField] private ScreenShotDisplay _display;
        private Creature _creature;
        private int _ptr;

        public static ScreenShotViewer Open()
        {
            return (ScreenShotViewer) Open("ScreenShotViewer", DialogueType.Notification, null);
        }

        /// <summary>
        /// Shows the creature's first photo. Photos are keyed by CreatureHash.
        /// </summary>
        public Creature Creature
        {
            get { return _creature; }
            set
            {
                _creature = value;
                _ptr = 0;
                _display.Ptr = 0;
                _display.HashCode = value.CreatureHash;
            }
        }

        /// <summary>
        /// Wraps around the creature's photos: one past the last is the first.
        /// </summary>
        public int Ptr
        {
            get { return _ptr; }
            set
            {
                int count = _creature.AmountOfScreenShots();
                _ptr = (value % count + count) % count;
                _display.Ptr = _ptr;
            }
        }

        public void Next()
        {
            Ptr++;
        }

        public void Previous()
        {
            Ptr--;
        }
    }
}
