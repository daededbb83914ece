/*
 * Broadcasts a static pre-render callback, passing in the rendering camera, from each camera that
 * carries this component; UpdateCameras attaches the component to every active camera that lacks
 * it.
 */
using UnityEngine;

namespace SVGImporter.Utils {
	/// <summary>
	/// Camera callback handler. Attach to camera within scene.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class SVGCamera : MonoBehaviour {
		
		public static System.Action<Camera> onPreRender;

		protected Camera _camera;

		public Camera camera{
			get{
				if(_camera == null){
					_camera = GetComponent<Camera>();
				}
				return _camera;
			}
		}

		void OnPreRender(){
			if(onPreRender != null){
				onPreRender(camera);
			}
		}

		public static void UpdateCameras(){
			Camera[] allCams = Camera.allCameras;
			int length = allCams.Length;
			Camera cam;
			for(int i = 0; i < length; i++){
				cam = allCams[i];
				if(cam == null) continue;
				// Skipping cameras that already have one keeps the callback from firing twice per
				// render.
				if(cam.GetComponent<SVGCamera>() != null) continue;
				cam.gameObject.AddComponent<SVGCamera>();
			}
		}
	}
}
