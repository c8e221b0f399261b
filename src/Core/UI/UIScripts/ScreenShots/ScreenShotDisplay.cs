/*
 * Shows a saved screenshot on a mesh. The screenshot is chosen by HashCode and Ptr. Changing
 * either property reloads it, but only when the value actually differs. A reload frees the old
 * texture and material, switches to the default material, and loads the screenshot texture. It
 * then rebuilds the mesh to fit that texture. The texture is also freed when the component is
 * disabled or destroyed.
 */
using System;
using Game.Code.Core.AppData.Data;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Spawners;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.ScreenShots
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class ScreenShotDisplay : MonoBehaviour
    {
        private MeshFilter meshFilter;

        /// <summary>
        /// Writing this field directly does not reload the texture; the HashCode setter does.
        /// </summary>
        public string _hashCode;
        [SerializeField]
        private int ptr;
        public string HashCode
        {
            get { return _hashCode; }
            set
            {
                if (_hashCode != value)
                {
                    _hashCode = value;
                    ReloadTexture();
                }
            }
        }
        public int Ptr
        {
            get { return ptr; }
            set
            {
                if (ptr != value)
                {
                    ptr = value;
                    ReloadTexture();
                }
            }
        }

        public void ReloadTexture()
        {
            // With no HashCode set, the current material and mesh are left as they are.
            if (HashCode != null)
            {
                meshFilter = GetComponent<MeshFilter>();
                // The previous photo's texture and material are released before new ones replace
                // them.
                if (renderer.material.mainTexture != null)
                {
                    Destroy(renderer.material.mainTexture);
                }
                Destroy(renderer.material);
                renderer.material = MonoSingletonPersistent<MaterialHandler>.GetInstance().defaultMaterial;

                // The screenshot key joins the two values with a dash: HashCode "abc" and Ptr 2
                // load "abc-2".
                var tex = MonoSingletonPersistent<Game.Code.Core.AppData.Data.ScreenShots>.Instance.LoadScreenShot(HashCode + "-" + Ptr);

                // If no screenshot is found, the default material stays on and the old mesh is
                // kept.
                if (tex != null)
                {
                    renderer.material.mainTexture = tex;
                    // The old mesh is destroyed before being replaced, so each reload leaves only
                    // one generated mesh.
                    Destroy(meshFilter.mesh);
                    meshFilter.mesh = MeshConstructor.GenMeshForTexture(renderer.material.mainTexture);
                }
            }

        }

        [UsedImplicitly]
        void OnEnable()
        {
            ReloadTexture();
        }

        [UsedImplicitly]
        void OnDisable()
        {
            if (renderer.material.mainTexture != null)
            {
                Destroy(renderer.material.mainTexture);
            }

           
        }

        [UsedImplicitly]
        void OnDestroy()
        {
            if (renderer.material.mainTexture != null)
            {
                Destroy(renderer.material.mainTexture);
            }
        }
	
        /// <summary>
        /// Logs the click and does nothing else.
        /// </summary>
        public void OnClick()
        {
            Debug.Log("Clicked On.");
        }

    
    }
}
