/*
 * Keeps a downloaded resource archive current. It fetches a three-line config (archive URL, size
 * in bytes, hash) and compares the hash with the MD5 stored in PlayerPrefs. When they differ, it
 * deletes the resource folder, downloads the archive, extracts it and stores the new hash.
 * Download callbacks come from a background thread and are queued through Invoker, so extraction
 * and the caller's callbacks run in Update on the main thread.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

public class WebResourceManager : Invoker {
	/// <summary>
	/// This PlayerPrefs key holds the uppercase hex MD5 of the last downloaded archive.
	/// </summary>
	private const string hashValuePath = "System_HashValueForWebResources";
	/// <summary>
	/// The flag is true during the config request and during the archive download, and it gates
	/// both WebResourceDownload and OnUserWantToDownload.
	/// </summary>
	private bool isDownloading = false;
	public bool IsDownloading {
		get {
			return isDownloading;
		}
	}
	private static WebResourceManager instance;
	/// <summary>
	/// Reuses or adds the component on a GameObject named WebResourceManager, or creates that
	/// object, then caches the result in the static field.
	/// </summary>
	public static WebResourceManager Instance {
		get {
			if (instance == null) {
				GameObject go = GameObject.Find ("WebResourceManager");
				if (go != null) {
					WebResourceManager manager = go.GetComponent<WebResourceManager> ();
					if (manager != null) {
						instance = manager;
					} else {
						instance = go.AddComponent<WebResourceManager> ();
					}
				} else {
					instance = (new GameObject ("WebResourceManager")).AddComponent<WebResourceManager> ();
				}
			}
			return instance;
		}
	}

	private string cachedHash;

    public string configUrl;
    public string configUrlAD;

    private string urlToUse;
	public string fileName;
	private string filePath;

	/// <summary>
	/// Holds the size from the config, used only to show megabytes in the mobile-data alert.
	/// </summary>
	public int recentsBytes = 0;
	private bool isInited = false;
	private WebResourceDownloader downloader;

	private int progress = 0;
	public int Progress {
		get {
			return progress;
		}
	}
	private bool shouldShowExit = false;
	public bool ShouldShowExit {
		get {
			return shouldShowExit;
		}
	}

	private string directoryPath = string.Empty;
	public string DirectoryPath {
		get {
			// Built lazily from Application.persistentDataPath; the trailing slash lets fileName
			// be appended directly.
			if (directoryPath == string.Empty) {
				directoryPath = Application.persistentDataPath + "/WebResources/";
			}
			return directoryPath;
		}
	}

	void Awake() {
		Init ();
	}

	private event Action recentAvailEvent;
	private event Action recentNotAvailEvent;

	private void Init() {
		if (isInited) {
			return;
		}
		isInited = true;
		downloader = new WebResourceDownloader ();
		downloader.ProgressEvent += OnProgress;
		downloader.CompleteEvent += OnComplete;
		downloader.FailureEvent += OnFailure;

		SetFilePath ();
		LoadHashValue ();

		isDownloading = false;
	}

	private void SetFilePath() {
		// filePath is fixed once during Init, so a later change to fileName does not move it.
		filePath = DirectoryPath + fileName;
	}

	private void LoadHashValue() {
		if (PlayerPrefs.HasKey (hashValuePath)) {
			cachedHash = PlayerPrefs.GetString (hashValuePath);
		} else {
			cachedHash = string.Empty;
		}
	}


		

    public void WebResourceDownload(Action OnAvail, Action OnNotAvail)
    {
        // Calls made while a check or download is running are ignored, and their callbacks never
        // fire.
        if (!isDownloading)
        {
            StartCoroutine(WebResourceDownloadCoroutine(OnAvail, OnNotAvail));
        }
    }

    public void AbortWebResourceDownload()
    {
        if (isDownloading)
        {
            // Only the archive download can be stopped; the stop goes through OnFailure and fires
            // the not-available callback.
            downloader.StopDownload();
        }
    }

	private IEnumerator WebResourceDownloadCoroutine(Action OnAvail, Action OnNotAvail)
    {
        recentAvailEvent = OnAvail;
		recentNotAvailEvent = OnNotAvail;

        string configPathToUse = configUrl;
        configPathToUse = configUrlAD;

        string path;
        // The config path is appended to the base URL chosen by ServerType, and any value other
        // than Test or Stage uses RealBaseUrl.
        if (InterScene.Instance.settings.ServerType == ServerType.Test) {
            path = InterScene.Instance.settings.TestBaseUrl + configPathToUse;
        } else if (InterScene.Instance.settings.ServerType == ServerType.Stage) {
            path = InterScene.Instance.settings.StageBaseUrl + configPathToUse;
        } else {
            path = InterScene.Instance.settings.RealBaseUrl + configPathToUse;
        }

		isDownloading = true;
		WWW www = new WWW(path);
		yield return www;
		isDownloading = false;
		if (www.error == null) {
			string[] splitData = www.text.Split('\n');
			if (splitData.Length < 3) {
				if (InterScene.Instance.settings.showLog) {
					Debug.Log("An error occurred while downloading hash value: " + www.error);
				}
				FireNotAvailEvent();
				yield break;
			}

			urlToUse = splitData[0];
			string serverHashValue = splitData[2];

			int bytes = 0;
			try {
				// A size that fails to parse is only logged and stays 0, which affects just the
				// alert text.
				bytes = int.Parse(splitData[1]);
			}
			catch (Exception e) {
				Debug.Log(e);
			}

			// Case is ignored because SaveHashValue stores uppercase hex; with an empty cached
			// hash, any non-empty server hash leads to a download.
			if (serverHashValue.ToLower()
				.Equals(cachedHash.ToLower())) {
				FireAvailEvent();
			} else {
				if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
					recentsBytes = bytes;
					ShowDownloadAlertForAndroid ();
				} else {
					OnUserWantToDownload();
				}
			}
		} else {
			if (InterScene.Instance.settings.showLog) {
				Debug.Log("An error occurred while downloading hash value: " + www.error);
			}
			FireNotAvailEvent();
		}
	}

	/// <summary>
	/// Both callbacks are cleared after either one fires, so a stored pair reports at most once.
	/// </summary>
	private void FireAvailEvent()
    {
		if (recentAvailEvent != null) {
			recentAvailEvent();
		}
		recentAvailEvent = null;
		recentNotAvailEvent = null;
    }

	private void FireNotAvailEvent()
    {
		if (recentNotAvailEvent != null) {
			recentNotAvailEvent();
		}
		recentAvailEvent = null;
		recentNotAvailEvent = null;
	}

	private void ShowDownloadAlertForAndroid() {
		// Unsubscribing first keeps handlers from stacking when the alert is shown again;
		// cancelling the alert reopens it through alertCancelledEvent.
		DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClicked;
		DOFMessageADManager.alertCancelledEvent -= ShowDownloadAlertForAndroid;

		DOFMessageADManager.alertButtonClickedEvent += OnAlertButtonClicked;
		DOFMessageADManager.alertCancelledEvent += ShowDownloadAlertForAndroid;
		// Integer division shows whole megabytes, for example 25600000 bytes as "25".
		DOFMessageAD.showAlert("Warning", String.Format(
			InterScene.Instance.LocalizedText.SystemTextWithIndex(25),
			(recentsBytes / 1000000).ToString()),
			InterScene.Instance.LocalizedText.SystemTextWithIndex(16),
			InterScene.Instance.LocalizedText.SystemTextWithIndex(17));
	}

	private void OnAlertButtonClicked(String buttonName) {
		DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClicked;
		DOFMessageADManager.alertCancelledEvent -= ShowDownloadAlertForAndroid;
		// Only the button labelled with system text 16 downloads; any other button reports not
		// available and quits the application.
		if (buttonName.Equals(InterScene.Instance.LocalizedText.SystemTextWithIndex(16))) {
			OnUserWantToDownload();
		} else {
			FireNotAvailEvent();
			Application.Quit ();
		}
	}

	private void OnUserWantToDownload() {
		if (isDownloading) {
			return;
		}
		isDownloading = true;
		// The whole resource folder is deleted before fetching, so old files are gone even if the
		// download later fails.
		RemovePrevious();
		SceneLoader.Instance.AddResourceDownload ();
		Download();
	}

	private void RemovePrevious() {
		if (Directory.Exists (DirectoryPath)) {
			Directory.Delete (DirectoryPath, true);
		}
	}

	private void Download() {
		if (downloader != null) {
			if (!Directory.Exists (DirectoryPath)) {
				Directory.CreateDirectory (DirectoryPath);
			}

			if (InterScene.Instance.settings.showLog) {
				Debug.Log("Try to download: " + urlToUse + " to " + filePath);
			}

			// Switching this on clears stale queued work and lets Update run the closures that
			// OnComplete and OnFailure post from the download thread.
			this.ShouldCheckWorks = true;
			downloader.StartDownload (urlToUse, filePath);
		}
	}

	/// <summary>
	/// Hashes the archive file itself, before extraction, as uppercase hex with two characters per
	/// byte, then reloads cachedHash from PlayerPrefs. Errors are only logged and leave the cached
	/// hash as it was.
	/// </summary>
	private void SaveHashValue() {
		try	{
			StringBuilder sb = new StringBuilder();

			using (FileStream stream = File.Open(filePath, FileMode.Open))
			{
				System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
				byte[] hash = md5.ComputeHash(stream);
				foreach (byte b in hash)
				{
					sb.Append(b.ToString("X2"));
				}
			}

			PlayerPrefs.SetString (hashValuePath, sb.ToString());
			LoadHashValue ();
		} catch (Exception e) {
			Debug.Log (e);
		}
	}

	private void UnArchive() {
		try {
			using (FileStream stream = File.OpenRead (filePath)) {
				tar_cs.TarReader tar = new tar_cs.TarReader (stream);

				while (tar.MoveNext (false)) {
					string filename = tar.FileInfo.FileName;
					string entryPath = ResolveEntryPath (tar.FileInfo.FileName);
					if (entryPath == null) {
						Debug.Log ("Skipped archive entry outside of resource directory: " + filename);
						// A skipped entry is read into Stream.Null so that its data is consumed
						// before moving to the next entry.
						tar.Read (Stream.Null);
						continue;
					}
					// A name ending in '/' is a directory entry; every other entry is written to a
					// file at its resolved path.
					if (tar.FileInfo.FileName.Substring (tar.FileInfo.FileName.Length - 1) == "/") {
						System.IO.Directory.CreateDirectory (entryPath);
					} else {
						using (FileStream writeStream = File.Create (entryPath)) {
							tar.Read (writeStream);
						}
					}
				}
			}
			Debug.Log ("Unarchiving complete");
		} catch (Exception e) {
			Debug.Log (e);
			// Any extraction error clears the stored hash, so the next check downloads the archive
			// again.
			PlayerPrefs.SetString (hashValuePath, string.Empty);
			LoadHashValue ();
		}
	}

	/// <summary>
	/// Returns the entry's full path, or null if it lands outside the resource folder: "img/a.png"
	/// stays inside, while "../a.png" resolves above it and is rejected. The separator is appended
	/// first so that a sibling folder such as WebResources2 cannot pass the prefix test.
	/// </summary>
	private string ResolveEntryPath(string entryName) {
		string basePath = Path.GetFullPath (directoryPath);
		if (!basePath.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
			basePath += Path.DirectorySeparatorChar;
		}
		string fullPath = Path.GetFullPath (directoryPath + entryName);
		if (!fullPath.StartsWith (basePath, StringComparison.Ordinal)) {
			return null;
		}
		return fullPath;
	}

	private void RemoveArchivedFile() {
		if (File.Exists (filePath)) {
			File.Delete (filePath);
			Debug.Log ("Removed Arching file");
		} else {
			Debug.Log ("Archived file is not exist");
		}
	}

	private void OnProgressInFloat(float progress) {
		this.progress = (int)(progress * 100);
	}

	private void OnProgress(int downloaded, int total) {
		// The cast to long keeps downloaded * 100 from overflowing; for example, 5000 of 20000
		// bytes gives 25, and a total of 0 or -1 reports 0.
		progress = total > 0 ? (int)((long)downloaded * 100 / total) : 0;
	}

	private void OnComplete() {
        // This runs on the download thread, so the work is queued for Invoker.Update. The order
        // matters: hash the archive, extract it and delete it, then stop queue processing and
        // report.
        Add(() =>
        {
            SaveHashValue();
            UnArchive();
            RemoveArchivedFile();
            this.ShouldCheckWorks = false;
            FireAvailEvent();
            isDownloading = false;
            SceneLoader.Instance.RemoveResourceDownload();
        });
    }

	private void OnFailure() {
        // Also reached after AbortWebResourceDownload; it releases the busy flag and the
        // SceneLoader download count without touching the stored hash.
        Add(() =>{
            this.ShouldCheckWorks = false;
            FireNotAvailEvent();
            isDownloading = false;
            SceneLoader.Instance.RemoveResourceDownload();
        });
    }
}
