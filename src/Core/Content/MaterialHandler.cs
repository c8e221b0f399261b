/*
 * A persistent singleton holding a shader; every read of defaultMaterial builds a new Material
 * from it.
 */
using UnityEngine;

namespace Game.Code.Core.Content
{
    public class MaterialHandler : MonoSingletonPersistent<MaterialHandler>
    {
        [SerializeField]
        private Shader defaultShader;

        public Material defaultMaterial
        {
            get
            {
                return new Material(defaultShader);
            }
        }

    }

	public class EditorObject
	{

	}
}
