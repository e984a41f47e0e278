/*
 * Once, in Awake, scales the object's world x position by how much wider the screen's aspect ratio
 * is than originalRatio.
 */
using UnityEngine;

public class AutoPosition : MonoBehaviour {

	public float originalRatio = 1.5f;

	protected virtual void Awake()
	{
		float screenRatio = ((float) Screen.width / (float) Screen.height);
		
		// For example, 1920x1080 gives about 1.78 / 1.5 ≈ 1.19, so x grows by about 19%.
		float ratio = screenRatio / originalRatio;
		
		transform.position = new Vector3(transform.position.x * ratio, transform.position.y , transform.position.z);
	}

	// Update is called once per frame
	void Update () 
	{
	}	
}
