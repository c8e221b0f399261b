/*
 * Builds the jigsaw board on Start. It removes existing children and makes a square grid of 3 +
 * difficulty pieces per side. Each cell gets one PuzzleScript, stored row by row in map. Each
 * piece receives the picture loaded from Resources by the minigame's representation name without
 * "-tmb", its size and texture step, and a small z offset of its own. Pieces in the last column or
 * row start already in place.
 */
using Game.Code.Core.Content.ShopItems;
using UnityEngine;


namespace Game.Code.Core.Content.Places.Games.Puzzle
{
    [ExecuteInEditMode]
    public class PuzzleGeneratorScript : MonoBehaviour
    {
        public GameObject PuzzlePrefab;
        public Minigame minigame;
        private int width = 8;
        private int height = 8;
        public float scale = 1;
        public PuzzleScript[] map;
        void Start()
        {
            for (int a = 0; a < transform.childCount; a++)
            {
                // Destroy takes effect at the end of the frame, so childCount and the indices stay
                // stable during this loop.
                Destroy(transform.GetChild(a).gameObject);
            }
            // For example, difficulty 3 gives a 6×6 grid of 36 pieces.
            width = 3 + minigame.difficulty;
            height = 3 + minigame.difficulty;
            map = new PuzzleScript[width * height];
            GeneratePuzzles();
        }
        void Update()
        {

        }

        void GeneratePuzzles()
        {
            Texture2D texture = (Texture2D)Resources.Load("Content/Places/Games/Puzzles/" + minigame.representation.name.Replace("-tmb", string.Empty));

            for (int a = 0; a < width; a++)
            {
                for (int b = 0; b < height; b++)
                {
                    GameObject obj = (GameObject)Instantiate(PuzzlePrefab);
                    PuzzleScript puzz = obj.GetComponent<PuzzleScript>();
                    puzz.minigame = minigame;
                    puzz.width = scale / width;
                    puzz.height = scale / height;
                    // Each piece's share of the texture: 1/6 on a 6-wide grid.
                    puzz.step = 1.0f / width;
                    obj.transform.parent = gameObject.transform;
                    obj.transform.localPosition = new Vector3(a, b, -1);
                    // Small per-piece z offset; for a=2, b=1, width 6 it is -0.008.
                    puzz.fixedZ = -0.001f * (a + b * width);
                    puzz.x = a;
                    puzz.y = b;
                    puzz.Setup(texture);
                    // Row-major index, b*width+a, which PuzzleManager scans as one flat array.
                    map[b * width + a] = puzz;
                    // Pieces in the right column and top row start already in place.
                    if (a == (width - 1) || b == (height - 1))
                    {
                        puzz.InPosition = true;
                    }
                }
            }

        }
    }
}
