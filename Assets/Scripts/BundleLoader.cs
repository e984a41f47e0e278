/*
 * Downloads the bundles named in bundleList one after another and keeps them by name for later
 * asset lookups, with Resources as the fallback. DownloadCoroutine waits until the settings have
 * received the server to use, then creates and initialises a BundleData object per name. It shows
 * the download scene if any bundle is remote, then waits for each bundle's version check before
 * downloading it through Unity's cache. Progress combines the finished downloads with the running
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BundleLoader : MonoBehaviour {
	Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();
	[SerializeField]
	List<string> bundleList = new List<string>();
	List<BundleData> bundleDataList = new List<BundleData>();
	
	string webAssetBundleURL = "http://cdn.game-server.example/";
	
	bool isLoaded = false;
	bool isDownloading = false;
	
	public bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
	}
	
	public bool IsDownloading
	{
		get
		{
			return isDownloading;
		}
	}
	
	float progress = 0;
	int downloadsCompleted = 0;
	int downloadsAmount = 0;
	
	WWW www;
	
	/// <summary>
	/// Finished bundles count as whole fractions, plus the current request's share; for example,
	/// with 4 bundles, 1 done and the current one at 0.5, it returns 0.25 + 0.5/4 = 0.375. Once the
	/// request reports 1 but the counter has not yet moved, only the finished fraction is returned.
	/// </summary>
	public float Progress
	{
		get
		{
			if (www == null)
			{
				return 0;
			}
			
			if (downloadsCompleted == downloadsAmount)
			{
				return 1;
			}
						
			if (www.progress == 1 && this.progress != 0) 
			{
			    return progress;
			} 
			else 
			{
			    return progress + www.progress / downloadsAmount;
			}
	  	}
	}

 	static BundleLoader instance = null;
	
	public static BundleLoader Instance
	{
		get
		{
			// HACK to make sure we always get something!
			
			if (instance == null)
			{
				// Reuses a scene object named BundleLoader, adding the component if it lacks one,
				// or else creates that object.
				GameObject go = GameObject.Find ("BundleLoader");
				if (go != null)
				{
					BundleLoader bundleLoaderTest = go.GetComponent<BundleLoader>();
					if (bundleLoaderTest != null)
					{
						instance = bundleLoaderTest;
					}
					else
					{
						instance = go.AddComponent<BundleLoader>();
					}
				}
				else
				{	
					go = new GameObject("BundleLoader");
					
					instance = go.AddComponent<BundleLoader>();
				}
			}
			
			return instance;
		}
		
	}
	
	public void LoadResources()
	{
		StartCoroutine(DownloadCoroutine());
	}
	
	private IEnumerator DownloadCoroutine()
	{
		isDownloading = true;
		
		while (!InterScene.Instance.settings.DidReceiveServerToUse)
		{
			yield return 1;
		}
		
		downloadsAmount = bundleList.Count;
		
		foreach (string bundle in bundleList)
		{			
			BundleData tmpData = new GameObject(bundle + "Data").AddComponent<BundleData>();
			tmpData.Name = bundle;
			tmpData.Init();
			
			bundleDataList.Add (tmpData);
		}

		ShowResourceDownloadScene();
				
		foreach (BundleData bundle in bundleDataList)
		{
			while (!bundle.VersionChecked)
			{
				yield return 1;
			}

			// Remote Bundle
			if (www != null) www.Dispose();
			// VersionCode acts as the cache version, so a changed revision leads to a fresh
			// download instead of the cached copy.
			www = WWW.LoadFromCacheOrDownload(bundle.Url, bundle.VersionCode);
			
			while (!www.isDone)
			{
				yield return 1;
			}
			
			Debug.Log(www.isDone);
			
			// A failed bundle is left out of the dictionary but is still counted, so loading
			// completes and lookups fall back to Resources.
			if (www.error == null && www.assetBundle != null)
			{
				assetBundles.Add(bundle.Name, www.assetBundle);
			}
			
			downloadsCompleted++;
			progress = (float)downloadsCompleted / (float)downloadsAmount;
		}
		
		foreach (BundleData bundle in bundleDataList)
		{
			Destroy(bundle.gameObject);
		}
		
		bundleDataList.Clear();
		
		isLoaded = true;
		isDownloading = false;
		
		HideResourceDownloadScene();
	}

	public T LoadResource<T>(string bundleName, string name) where T : UnityEngine.Object
	{
		T result = null;
		
		// A missing bundle and a missing asset both fall back to Resources.Load with the same
		// name.
		if (!assetBundles.ContainsKey(bundleName))
		{
			result = (Resources.Load(name) as T);
			return result;
		}
		
		result = assetBundles[bundleName].Load(name, typeof(T)) as T;

		if (result == null)
		{
			// load from internal resource, maybe default something, etc..
			result = (Resources.Load(name) as T);
		}
			
		return result;
	}
	
	public UnityEngine.Object[] LoadAll(string bundleName)
	{
		// Throws KeyNotFoundException if this bundle was not loaded; the same holds for Unload.
		return assetBundles[bundleName].LoadAll();
	}
	
	public void Unload(string bundleName, bool shouldRemoveReferenced)
	{
		assetBundles[bundleName].Unload(shouldRemoveReferenced);
	}	
	
	bool isResourceSeenShowing = false;
	
	void ShowResourceDownloadScene()
	{
		if (bundleDataList != null)
		{
			if (bundleDataList.Exists(n => n.IsRemoteData == true))
			{
				SceneLoader.Instance.AddResourceDownload();
				isResourceSeenShowing = true;
			}
		}
	}
	
	void HideResourceDownloadScene()
	{
		if (isResourceSeenShowing)
		{
			SceneLoader.Instance.RemoveResourceDownload();
		}			
	}
}
