/*
 * Describes one asset bundle: where to fetch it, its file name and the cache version BundleLoader
 * passes to LoadFromCacheOrDownload. Init runs once. On GP it asks the server for the revision and
 * URL in a coroutine; otherwise it fills in a local packaged path at once. Either way
 * CompleteBundleDataInformation sets VersionChecked, which BundleLoader polls before downloading.
 */
using UnityEngine;
using System.Collections;

public class BundleData : MonoBehaviour
{
	string url;
	string fileName;
	int revision;
	int versionCode;
	string bundleName;
	bool versionChecked = false;
	bool isRemoteData = false;
	
	public string Url
	{
		get
		{
			return url;
		}
		set
		{
			url = value;
		}
	}
	
	public string FileName
	{
		get
		{
			return fileName;
		}
	}
	
	public int Revision
	{
		get
		{
			return revision;
		}
	}
	
	public int VersionCode
	{
		get
		{
			return versionCode;
		}
	}
	
	public string Name
	{
		get
		{
			return bundleName;
		}
		set
		{
			bundleName = value;
		}
	}
	
	public bool VersionChecked
	{
		get
		{
			return versionChecked;
		}
	}
	
	public bool IsRemoteData
	{
		get
		{
			return isRemoteData;
		}
	}
	
	public bool isDownloaded = false;
	bool isInited = false;
	
	public void Init()
	{
		// Guarded so a second call does not start another server check.
		if (isInited)
		{
			return;
		}
		
		isInited = true;
		
		if (InterScene.Instance.settings.Platform == Platform.GP)
		{
			isRemoteData = true;
			
			// check bundle on server
			StartCoroutine(BundleVersionCheckCoroutine());
		}
		else 
		{
			isRemoteData = false;
			
			// local package data for ipa
			url = "jar:file://" + Application.dataPath + "!/assets/" + bundleName + "_Android.unity3d";
			// Local bundles use revision 0, so the cache version is assetVersionCode times 100.
			CompleteBundleDataInformation(bundleName + "_Android.unity3d", InterScene.Instance.settings.assetVersionCode * 100);
		}
	}
	
	IEnumerator BundleVersionCheckCoroutine()
	{
		string platform = (InterScene.Instance.settings.Platform == Platform.iOS ? "ios" : "android");
		ServerType type = InterScene.Instance.settings.ServerType;
		int bundleVersion = InterScene.Instance.settings.assetVersionCode;
		switch (type)
		{
		case ServerType.Dev:
			url = InterScene.Instance.settings.testBaseHeader + "game-server.example/bundle/" + bundleName + "/" + platform + "/" + bundleVersion;
			break;
			
		case ServerType.Stage:
			url = InterScene.Instance.settings.stageBaseHeader + "game-server.example/bundle/" + bundleName + "/" + platform + "/" + bundleVersion;
			break;

		case ServerType.Real:
			url = InterScene.Instance.settings.realBaseHeader + "game-server.example/bundle/" + bundleName + "/" + platform + "/" + bundleVersion;
			break;
		}

		WWW www = new WWW(url);
		
		yield return www;
		
		// The reply holds the revision on its first line and the download URL on its second.
		string[] responses = www.text.Split('\n');
		if (www.error != null || responses.Length < 2 || !int.TryParse(responses[0], out revision))
		{
			// No version to read: the bundle counts as checked, its download fails and it is not kept.
			CompleteBundleDataInformation(bundleName, bundleVersion * 100);
			yield break;
		}
		url = responses[1];
		
		string[] p = url.Split ('/');
		
		// The file name is the last path segment of the URL, and the revision fills the low two
		// digits of the cache version; for example, assetVersionCode 12 and revision 3 give 1203.
		CompleteBundleDataInformation(p[p.Length - 1], bundleVersion * 100 + revision);
	}

	void CompleteBundleDataInformation(string fileName, int versionCode)
	{
		this.fileName = fileName;
		this.versionCode = versionCode;
		
		versionChecked = true;
	}
}
