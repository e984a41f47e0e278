using UnityEngine;

public class MainSceneVersionShow : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		SysFontText text = GetComponent<SysFontText>();
		text.Text = "V." + InterScene.Instance.settings.VersionName;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
