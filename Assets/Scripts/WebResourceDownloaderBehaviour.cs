/*
 * A Unity WWW counterpart to WebResourceDownloader that runs on the main thread through
 * coroutines. It polls progress as a 0-1 float each frame, then writes the bytes to the target
 * path and raises CompleteEvent, or raises FailureEvent if WWW reported an error.
 */
using UnityEngine;
using System.Collections;
using System;

public class WebResourceDownloaderBehaviour : MonoBehaviour {
	public Action<float> ProgressEvent;
	public Action CompleteEvent;
	public Action FailureEvent;
	private string urlToUse;
	private string pathToSave;
	private WWW recentWWW;
	private bool isDownloading = false;

	public void StartDownload(string urlToUse, string pathToSave)
    {
        this.urlToUse = urlToUse;
        this.pathToSave = pathToSave;
        this.Download();
	}

    public void StopDownload()
    {
        //Curretly not working
    }
	private void Download() {
		// A second start while one is running is ignored, although StartDownload has already
		// overwritten urlToUse and pathToSave.
		if (isDownloading) {
			return;
		}

        isDownloading = true;
		recentWWW = new WWW (urlToUse);
		StartCoroutine (DownloadCoroutine ());
		StartCoroutine (DownloadCoroutineCheckingProgress ());
	}
		
	private IEnumerator DownloadCoroutineCheckingProgress() {
		// yield return 1 waits one frame, so ProgressEvent fires once per frame until isDone.
		while (!recentWWW.isDone) {
			if (ProgressEvent != null) {
				ProgressEvent(recentWWW.progress);
			}
			yield return 1;
		}
		if (recentWWW.isDone && recentWWW.error == null) {
            // The file is written before CompleteEvent, so listeners find it on disk.
            SaveFile();

            if (CompleteEvent != null) {
				CompleteEvent ();
			}
		} else {
			if (FailureEvent != null) {
				FailureEvent ();
			}
		}
		isDownloading = false;
	}

	private IEnumerator DownloadCoroutine() {
		// This coroutine only waits on the request; all completion handling lives in the polling
		// coroutine.
		yield return recentWWW;
	}

	private void SaveFile() {
		System.IO.File.WriteAllBytes (pathToSave, recentWWW.bytes);
		recentWWW.Dispose ();
		recentWWW = null;
	}
}
