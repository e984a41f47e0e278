using UnityEngine;

public class DontDestroyOnLoadObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
