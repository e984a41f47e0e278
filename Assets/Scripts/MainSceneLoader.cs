/*
 * Instantiates an avatar prefab from Resources under "Skin/", using the path at the same index as
 * the matching key; a key that is not in the list uses the first path.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// main scene loader.
/// </summary>
public class MainSceneLoader : MonoBehaviour {

	public List<string> keys;
	public List<string> resourcesPath;

	public void LoadAvatar(string key)
	{

		int indexOfParsedKeys = keys.FindIndex(n => n == key);

		if(indexOfParsedKeys == -1)
			indexOfParsedKeys = 0;

		Instantiate(Resources.Load("Skin/" + resourcesPath[indexOfParsedKeys]) as GameObject);
	}
}
