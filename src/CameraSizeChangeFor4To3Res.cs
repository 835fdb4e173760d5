/*
 * Enlarges the orthographic camera at start when the screen is less tall for its width than 16:9
 * portrait.
 */
using UnityEngine;

public class CameraSizeChangeFor4To3Res : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Debug.Log ("width" + Screen.width + "height " + Screen.height);
		Camera camera = GetComponent<Camera> ();
		float ratio = (float)Screen.height / Screen.width;
		if(ratio < 1.70f)
		{
			// On a 1536x2048 screen the ratio is 1.33, so the size grows by 16*2048/(1536*9) ≈
			// 2.37.
			camera.orthographicSize = camera.orthographicSize * (16 * Screen.height) / (Screen.width * 9);
		}
	}
}
