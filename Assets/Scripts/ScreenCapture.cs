using UnityEngine;

public class ScreenCapture : MonoBehaviour {

	// Use this for initialization
	public KeyCode keyToUse = KeyCode.Z;
	public string captureName = "Capture_";
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(keyToUse))
		{
			string sendFileName = captureName + Time.realtimeSinceStartup + ".png";
            Application.CaptureScreenshot(sendFileName);
			Debug.Log("Captured and Saved: " + sendFileName);		
		}
	
	}
}
