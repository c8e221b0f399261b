/*
 * Represents one jigsaw piece. It builds its own quad mesh, samples its slice of the picture
 * through the material's _MaskTex scale and offset, and tracks whether it sits at its home spot.
 * Setup records home, leaves 29% of pieces placed and gives the rest a random scatter target. Once
 * StartScript zeroes the delay, Update slides scattered pieces there. A loose piece sits at z -4
 * plus its offset; a placed piece is pinned home at z -1. moveToCursor, called by the manager,
 * drags the piece and snaps it home when the cursor is close enough.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Puzzle
{
    public class PuzzleScript : MonoBehaviour
    {
        public Minigame minigame;
        public int x;
        public int y;
        private bool _inPosition = false;
        private Mesh mesh;
        [SerializeField]
        private Vector3 _position;
        /// <summary>
        /// Scatter target. Vector3.zero means none is set or it has been reached.
        /// </summary>
        private Vector3 randomizedPosition;
        public float step = 0.125f;
        public float height = 0.5f;
        public float width = 0.5f;
        public float fixedZ = -1;
        /// <summary>
        /// Countdown before scattering. It stays large until StartScript sets it to 0, so pieces
        /// wait for the game to start.
        /// </summary>
        float timeToShowOriginal = 99999;
        /// <summary>
        /// Higher difficulty shrinks both the pick radius and the snap radius.
        /// </summary>
        private float difficulty
        {
            get
            {
                return minigame.difficulty;
            }
        }
        public bool InPosition
        {
            get
            {
                return _inPosition;
            }
            set
            {
                _inPosition = value;
            }
        }
        public Vector3 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
        private void CreateMesh()
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;


            Vector3[] vertices = new Vector3[4];
            // Quad of width×height centred on the origin, built from triangles 0-2-1 and 2-3-1.
            vertices[0] = new Vector3(-width / 2, -height / 2, 0);
            vertices[1] = new Vector3(width / 2, -height / 2, 0);
            vertices[2] = new Vector3(-width / 2, height / 2, 0);
            vertices[3] = new Vector3(width / 2, height / 2, 0);
            mesh.vertices = vertices;

            int[] tri = new int[6];

            tri[0] = 0;
            tri[1] = 2;
            tri[2] = 1;

            tri[3] = 2;
            tri[4] = 3;
            tri[5] = 1;

            mesh.triangles = tri;

            Vector2[] uv = new Vector2[4];

            uv[0] = new Vector2(0, 0);
            uv[1] = new Vector2(1, 0);
            uv[2] = new Vector2(0, 1);
            uv[3] = new Vector2(1, 1);

            mesh.uv = uv;
            // The uv1 set covers this piece's cell widened to 1.555 steps and shifted back a third
            // of a step, with both axes reversed. For step 0.125 at x=0, u runs from about 0.153
            // down to -0.042.
            float offset = step * 1.555f;
            Vector2[] uv2 = new Vector2[4];
            uv2[0] = new Vector2((x * step) - step / 3 + offset, (y * step) + offset - step / 3);
            uv2[1] = new Vector2((x * step) - step / 3, (y * step) + offset - step / 3);
            uv2[2] = new Vector2((x * step) - step / 3 + offset, (y * step) - step / 3);
            uv2[3] = new Vector2((x * step) - step / 3, (y * step) - step / 3);

            mesh.uv1 = uv2;

        }
        public void Update()
        {
            // Pieces in column 0 or row 0 are forced into place every frame. The other two tests
            // compare with the truncated piece size; for example 1/6 truncates to 0.
            if (x == 0 || y == 0 || x == (int)width || y == (int)height)
            {
                _inPosition = true;
            }
            // Counts below zero after StartScript; moveToCursor waits until it reaches -1.5.
            timeToShowOriginal -= Timer.unscaledDeltaTime;
            // Slides toward the target at 5 units per second and clears the target once within
            // 0.1.
            if (timeToShowOriginal <= 0 && randomizedPosition != Vector3.zero)
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, randomizedPosition, Timer.unscaledDeltaTime * 5);
                if (Vector3.Distance(transform.localPosition, randomizedPosition) < 0.1f)
                    randomizedPosition = Vector3.zero;
            }
            if (_inPosition)
            {
                // Placed pieces are held at home, spaced at 0.63 of their size.
                transform.localPosition = new Vector3(_position.x * width * 0.63f, _position.y * height * 0.63f, -1f);
            }
            else
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -4 + fixedZ);
            }
        }
        public bool hoverTest()
        {
            Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            vector.z = 0;
            float distance = Vector2.Distance(transform.position, vector);

            // Pick radius is 0.4/difficulty, about 0.133 at difficulty 3.
            if (distance < 0.4f / difficulty)
            {
                return true;
            }

            return false;
        }
        public void moveToCursor()
        {
            // Dragging is possible only 1.5 s after StartScript, once scattering has begun.
            if (timeToShowOriginal <= -1.5f)
            {
                Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Distance from the cursor, relative to the parent, to the home spot. z is made
                // equal on both sides, so only x and y count.
                float distance = Vector3.Distance(new Vector3(vector.x - transform.parent.position.x, vector.y - transform.parent.position.y, Position.z), new Vector3(_position.x * width * 0.63f, _position.y * height * 0.63f, Position.z));
                // Snap radius is 0.15/difficulty; otherwise the piece follows the cursor at 4
                // below its home z.
                if (distance < 0.15f / difficulty)
                {
                    _inPosition = true;
                    SoundEffects.SoundManager.GetInstance().Play("Click");
                }
                else
                {
                    transform.position = new Vector3(vector.x, vector.y, _position.z - 4);
                }

            }
        }

        public void Setup(Texture texture)
        {
            renderer.material.SetTexture("_MaskTex", texture);

            float offset = step * 1.555f;
            // Both branches set the same scale and offset. Only _texMult differs: 0 when x+y is
            // even and 1 when odd, which gives a checkerboard.
            if (IsEven())
            {
                gameObject.renderer.materials[0].SetTextureScale("_MaskTex", new Vector2(offset, offset));
                gameObject.renderer.materials[0].SetTextureOffset("_MaskTex", new Vector2(x * step, y * step));
                gameObject.renderer.materials[0].SetFloat("_texMult", 0);
            }
            else
            {
                gameObject.renderer.materials[0].SetTextureScale("_MaskTex", new Vector2(offset, offset));
                gameObject.renderer.materials[0].SetTextureOffset("_MaskTex", new Vector2(x * step, y * step));
                gameObject.renderer.materials[0].SetFloat("_texMult", 1);


            }
            CreateMesh();
            // Home is recorded from the generator's localPosition (a, b, -1) before the piece is
            // moved.
            SetThisPosition();
            // Random.Range(0,100) gives 0..99, so 29 values out of 100 leave the piece placed.
            if (Random.Range(0, 100) > 70)
            {
                _inPosition = true;
            }
            else
            {
                // A loose piece is first shown at its home spot, then given a scatter target.
                transform.localPosition = new Vector3(_position.x * width * 0.63f, _position.y * height * 0.63f, -1f);
                RandomizePosition();
            }
        }
        public void SetThisPosition()
        {
            Position = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + fixedZ);
        }

        private void RandomizePosition()
        {
            // Target x is -0.2..1.2, y is 1.3..1.8, and z is 3 below the current z plus the
            // offset.
            float posX = Random.Range(-0.2f, 1.2f);
            float posY = Random.Range(1.3f, 1.8f);
            float posZ = transform.localPosition.z + fixedZ - 3;
            randomizedPosition = new Vector3(posX, posY, posZ);
        }
        /// <summary>
        /// Checkerboard parity of the cell.
        /// </summary>
        public bool IsEven()
        {
            return (x + y) % 2 == 0;
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawLine(transform.position, transform.parent.position + randomizedPosition);
        }

        internal void StartScript()
        {
            // Zeroing the delay lets Update start scattering, and moveToCursor dragging 1.5 s
            // later.
            timeToShowOriginal = 0f;
        }
    }
}
