/*
 * Captures an offscreen PNG screenshot from one or more cameras. takeScreenshot only sets a flag
 * and raises ScreenshotAboutToBeTaken, and the capture runs in the next LateUpdate. There it hides
 * the listed active objects, renders every camera into a shared RenderTexture, reads the pixels
 * into a Texture2D and writes the PNG under the persistent data folder. It can also pass the file
 * to External.DashboardWriteImageToLibrary, then restores the hidden objects and raises
 * ScreenshotTaken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TBCameraScreenshot : MonoBehaviour
{
	public delegate void TBCameraScreenshotEvent (TBCameraScreenshot screenshot);
	public static event TBCameraScreenshotEvent ScreenshotAboutToBeTaken;
	public static event TBCameraScreenshotEvent ScreenshotTaken;

	public const string SCREENSHOT_FOLDER = "screenshots";

	public Camera[] renderCameras;
	public List<GameObject> hideObjects;

	[Header ("Name of file, if none then one will be created using the date")]
	public string filename;
	public bool moveToCameraRoll;

	private bool _takeScreenshot;

	[Header ("Resolution")]
	public int resHeight = 768;

	private void Awake(){
		if (renderCameras == null)
			renderCameras = new Camera[] {Camera.main};
	}

	public static string screenshotFolder(){
		string folder = System.IO.Path.Combine (Application.persistentDataPath, SCREENSHOT_FOLDER);
		if (!System.IO.Directory.Exists (folder)) {
			System.IO.Directory.CreateDirectory(folder);
		}
		return folder;
	}

	public static string screenshotPath(int width, int height, string filename = null){		
		string folder = screenshotFolder ();

		if (filename.IsNullOrEmpty()) {
			string timestamp = System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss");
			// Without a filename, the name encodes the size and the local time to the second, so
			// two same-size captures within one second write to the same path.
			return folder+"/"+"screenshot_" + width + "x" + height + "_"+timestamp+".png";
		} else {
			return folder+"/"+filename;
		}
	}

	public void takeScreenshot(){
		_takeScreenshot = true;
		if(ScreenshotAboutToBeTaken != null)
			ScreenshotAboutToBeTaken(this);
	}
	
	void LateUpdate()
	{
		if (_takeScreenshot)
		{
			List<GameObject> actuallyHideObjects = new List<GameObject>();
			for (int i = 0; hideObjects != null && i < hideObjects.Count; ++i){
				// Only objects that are active at capture time are recorded, so the restore step
				// doesn't activate objects that were already hidden.
				if(hideObjects[i].activeSelf){
					hideObjects[i].SetActive(false);
					actuallyHideObjects.Add(hideObjects[i]);
				}
			}

			// Width follows the first camera's aspect; for example, resHeight 768 at aspect 1.5
			// gives 1152. Every camera renders at this same size.
			int resWidth = (int)(resHeight * renderCameras[0].aspect);
			
			RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
			Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
			
			rt.antiAliasing = 8;
			// Cameras render in array order into one target, so later cameras draw over what
			// earlier ones left.
			for (int i = 0; i < renderCameras.Length; ++i){
				renderCameras[i].targetTexture = rt;
				renderCameras[i].Render();
			}
			
			RenderTexture previous = RenderTexture.active;
			// ReadPixels reads from RenderTexture.active, so rt must be active here; the previous
			// texture is put back afterward.
			RenderTexture.active = rt;
			
			screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			
			// Targets are cleared before rt is destroyed so no camera is left pointing at it.
			for (int i = 0; i < renderCameras.Length; ++i){
				renderCameras[i].targetTexture = null;
			}
			
			Destroy (rt);
			
			RenderTexture.active = previous;
			
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy (screenShot);
			string fullpath = screenshotPath(resWidth, resHeight, filename);
			System.IO.File.WriteAllBytes(fullpath, bytes);

			if(moveToCameraRoll)
			{
				External.DashboardWriteImageToLibrary(fullpath);
			}

			for (int i = 0; i < actuallyHideObjects.Count; ++i){
				actuallyHideObjects[i].SetActive(true);
			}
			
			_takeScreenshot = false;
			if(ScreenshotTaken != null)
				ScreenshotTaken(this);
		}
	}
}
