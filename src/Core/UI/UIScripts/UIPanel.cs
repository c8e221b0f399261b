using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// Podržavá objekt při změně rozlišení.
    /// </summary>
    public class UIPanel : MonoBehaviour
    {
        // Sprite panelu (pozadí).
        public tk2dSlicedSprite panel;

        private AdMob.AdSpace _ad;

        public float _screenRatioMult = 1.0f;

        public bool needsToRescale = true;

        void Start()
        {
            // Když je zadán manuálně do inspektoru, spritu nenačítáme.
            if (panel == null)
                panel = GetComponent<tk2dSlicedSprite>();

            if (_ad != null)
            {
                // Posunutí ui pod reklamu a vertikálně vyplnění

                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0, 1f - _ad.size.y, -50f));
                transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);
                // Example: a 1080x1920 screen gives a scale of 0.5625 × _screenRatioMult.
                if (needsToRescale)
                    transform.localScale = Vector3.one * ((float)Screen.width / Screen.height) * _screenRatioMult;
            }
        
            // This shrinks y in steps of 0.01 until it is 1.28 or less, for at most 1000 steps.
            // Example: 1.5 needs about 22 steps. A y above about 11.28 is not fully capped.
            if (needsToRescale)
            {
                // Omezení výšky panelu
                for (int i = 0; i < 1000; i++)
                {
                    if (transform.localScale.y > 1.28f)
                    {
                        transform.localScale = transform.localScale - new Vector3(0, 0.01f, 0);
                    }
                }
            }
        }
    }
}
