/*
 * Shows one of two state objects, giving the button an enabled or disabled look, driven by the
 * ButtonEnabled property.
 */
using UnityEngine;

namespace Game.Code.Core.UI.Controlls.Buttons
{
    public class Button : MonoBehaviour
    {
        public GameObject EnabledState;

        public GameObject DisabledState;

        [SerializeField]
        private bool _buttonEnabled = true;

        public bool ButtonEnabled
        {
            get
            {
                return _buttonEnabled;
            }
            set
            {
                // The visuals switch only through this setter and only when both state objects are
                // assigned; setting the serialized field alone changes nothing on screen.
                _buttonEnabled = value;

                if (EnabledState != null && DisabledState != null)
                {
                    EnabledState.SetActive(ButtonEnabled);
                    DisabledState.SetActive(!ButtonEnabled);
                }
            }
        }
    }
}
