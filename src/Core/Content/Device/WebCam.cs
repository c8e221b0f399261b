/*
 * Shows a live camera feed on this object's mesh. The object destroys itself when no camera
 * exists. It otherwise builds a mesh fitted to the texture and renders it with a new material from
 * MaterialHandler, reassigning the texture every frame.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Device
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class WebCam : MonoBehaviour
    {
        private MeshFilter _filter;
        private WebCamTexture _texture;

		private void Start ()
	    {
		    if (WebCamTexture.devices.Length <= 0)
		    {
			    Destroy(gameObject);
			    return;
		    }
			WebCamDevice device = WebCamTexture.devices[0];
			// The last front-facing device found wins; if there is none, the first listed device
			// is used.
			foreach (var webCamDevice in WebCamTexture.devices)
	        {
	            if (webCamDevice.isFrontFacing)
	            {
	                device = webCamDevice;
	            }
	        }

            _filter = GetComponent<MeshFilter>();
            // Requests the screen's size at 10 frames per second.
            _texture = new WebCamTexture(device.name, Screen.width, Screen.height,10);
            _texture.Play();

            _filter.mesh = MeshConstructor.GenMeshForTexture(_texture);
            _filter.renderer.material = MaterialHandler.GetInstance().defaultMaterial;
		    _filter.renderer.material.mainTexture = _texture;
	    }

        private void Update()
        {
            if (_filter != null && _texture != null)
            {
                _filter.renderer.material.mainTexture = _texture;
            }
        }

        private void OnDestroy()
        {
            // The camera device is released with the object.
            if (_texture != null)
            {
                _texture.Stop();
            }
        }
    }
}
