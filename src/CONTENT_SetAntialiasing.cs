using UnityEngine;

public class CONTENT_SetAntialiasing : MonoBehaviour {

    public int Value = 8;

	// Use this for initialization
	public void Start () {
        QualitySettings.antiAliasing = Value;
	}
}
