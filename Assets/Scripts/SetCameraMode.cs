using UnityEngine;

public class SetCameraMode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Camera>().transparencySortMode= TransparencySortMode.Orthographic;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
