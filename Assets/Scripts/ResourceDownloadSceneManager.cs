/*
 * Shows a localized caption and, each frame, a loading gauge fed by web resource progress or else
 * bundle progress; the exit button aborts the web resource download.
 */
using UnityEngine;

public class ResourceDownloadSceneManager : MonoBehaviour {
    public SysFontText textForGauge;
    public LoadingGauge loadingGauge;

    #region Unity callback
    // Use this for initialization
	void Start () {
        if(textForGauge != null) {
            textForGauge.Text = InterScene.Instance.LocalizedText.SystemTextWithIndex(24);
        }
	}

    // Update is called once per frame
	void Update () {
        if(loadingGauge != null) {
            if(WebResourceManager.Instance.IsDownloading) {
                // Web progress is divided by 100, e.g. 45 becomes 0.45, while bundle progress is
                // used as is; web downloads take priority.
                loadingGauge.GaugeValue = WebResourceManager.Instance.Progress / 100f;
            } else if(BundleLoader.Instance.IsDownloading) {
                loadingGauge.GaugeValue = BundleLoader.Instance.Progress;
            }
        }
    }

    private void OnDestroy() {
    }

    #endregion

    #region button callback
    public void OnExitButton() {
        WebResourceManager.Instance.AbortWebResourceDownload();
    }
    #endregion
}
