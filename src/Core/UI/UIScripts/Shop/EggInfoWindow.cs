/*
 * Shows an egg's name, hatch time, difficulty and description in four labels, and activates the
 * window. The hatch time is formatted by HatchPanel.formatTime. Closing only deactivates the
 * window.
 */
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Shop
{
    public class EggInfoWindow : MonoBehaviour
    {
        public tk2dTextMesh NameLabel;
        public tk2dTextMesh HatchLabel;
        public tk2dTextMesh DifficultyLabel;
        public tk2dTextMesh DescriptionLabel;

        public void CloseWindow()
        {
            gameObject.SetActive(false);
        }

        public void OpenWindow(Egg _egg)
        {
            gameObject.SetActive(true);

            SetText(NameLabel, _egg.ItemName);
            SetText(HatchLabel, HatchPanel.formatTime(_egg.timeToHatch));
            SetText(DifficultyLabel, _egg.difficulty);
            SetText(DescriptionLabel, _egg.description);
        }

        void SetText(tk2dTextMesh mesh, string text)
        {
            mesh.text = text;
            // Rebuilds the mesh right away, so the new text shows in this frame.
            mesh.ForceBuild();
        }
    }
}
