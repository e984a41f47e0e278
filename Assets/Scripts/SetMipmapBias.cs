using UnityEngine;

public class SetMipmapBias : MonoBehaviour
{

	public float bias;
	public bool ignoreForEditor = true;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

}
