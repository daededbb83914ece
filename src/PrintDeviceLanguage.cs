/*
 * On each GUI pass, draws three red labels stacked upward from the bottom-right corner: the
 * precise locale ID, then the content language, then the country.
 */
using UnityEngine;
using RTLService;

public class PrintDeviceLanguage : MonoBehaviour
{

	GUIStyle guiStyle = new GUIStyle();

	public void OnGUI()
	{
		
		float h = Screen.width * 0.25f;
		float w = Screen.height * 0.08f;
		
		Rect rect = new Rect(Screen.width - h, Screen.height - w, h, w);
		
		guiStyle.fontSize = 32;
		
		GUI.color = Color.red;
		
		GUI.Label(rect, PreciseLocale.GetLanguageID(), guiStyle);
		
		rect.y -= w;

		
		GUI.Label(rect, CONTENT_LanguageCode.GetLanguage(), guiStyle);
		
		rect.y -= w;
		
		GUI.Label(rect, CONTENT_LanguageCode.GetCountry(), guiStyle);
		
	}
	
}
