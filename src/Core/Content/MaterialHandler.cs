using UnityEngine;

namespace Game.Code.Core.Content
{
    public class MaterialHandler : MonoSingletonPersistent<MaterialHandler>
    {
        [SerializeField]
        private Shader defaultShader;

        /// <summary>
        /// Each read creates a new Material from defaultShader, so callers never share one.
        /// </summary>
        public Material defaultMaterial
        {
            get
            {
                var material = new Material(defaultShader);
                return material;
            }
        }

    }

	public class EditorObject
	{

	}
}
