/*
 * On awake, instantiates the essential prefab and renames it if no scene object has the prefab's
 * name yet.
 */
using UnityEngine;

public class EssentialCheck : MonoBehaviour
{
	public Transform essentialObject;
	public string nameOfEssentialObject;
	
	// Use this for initialization
	void Awake ()
	{
		if (GameObject.Find (essentialObject.name) == null)
		{
			((Transform) Instantiate (essentialObject)).name = nameOfEssentialObject;
		}
	}
}
