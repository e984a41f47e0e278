/*
 * Test component that waits for BundleLoader to finish, then shows the Effects bundle's
 * LargeEffect_Bleeding texture on this object's material for 1.5 seconds. It then clears the
 * texture and unloads unused assets, logging the texture before and after.
 */
using UnityEngine;
using System.Collections;


public class BundleTest : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadTexture());
	}
	
	private IEnumerator LoadTexture()
	{
		while (!BundleLoader.Instance.IsLoaded)
		{
			yield return 1;
		}
		
		yield return new WaitForSeconds(1.5f);
		Texture2D tmpTexture = BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_Bleeding");
		Debug.Log (tmpTexture);
		gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", tmpTexture);
		
		yield return new WaitForSeconds(1.5f);
		gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", null);
		tmpTexture = null;
		
		Resources.UnloadUnusedAssets();
		
		Debug.Log(tmpTexture);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
