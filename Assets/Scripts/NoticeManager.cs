/*
 * Runs the start-up screen: a coroutine waits in turn for the server-type answer, web resource and
 * webview set-up, and asset bundle loading, then fetches a notice over HTTP. An empty notice shows
 * the animated logo and a sound; otherwise its text is shown. A tap, read in Update while getInput
 * is true, starts authentication, as does a failed fetch. Closing the webview re-enables taps, and
 * a ratings mark is shown by platform and language.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NoticeManager : MonoBehaviour {
    
    // Notice
    bool getInput = false;

    // Object reference
    public GameObject logoObject;
    /// <summary>
    /// Passed to ShowNextButton as the instruction prompt's local y, depending on whether a notice
    /// was shown.
    /// </summary>
    public float logoYWithNotice;
    public float logoYWithOutNotice;
    public GameObject instructionObject;

    // Sound
    public AudioSource thunderAudio;
    /// <summary>
    /// Seconds after the logo appears before thunderAudio plays.
    /// </summary>
    public float thunderWait;
    public GameObject ratingsMark;

    public SysFontText noticeText;

    #region Unity Callback

	// Use this for initialization
	void Awake () {
        // Logo and prompt start hidden until ShowLogo or ShowNextButton turns them on.
        PrepareAnimation();

        // The event is static, so OnDestroy must unsubscribe or the handler would outlive this
        // object.
        WebviewManager.WebViewClosedWithE += OnExitWebviewWithE;

        DOFInitializationProcess();

        SetRatings();
	}

    // Update is called once per frame
	void Update () {
        if(getInput) {
            if(Input.GetMouseButtonDown(0)) {
                OnNextButton();
            }
        }
    }

    private void OnDestroy() {
        WebviewManager.WebViewClosedWithE -= OnExitWebviewWithE;
    }

    #endregion

    #region Initialize operation

    private void DOFInitializationProcess() {
        StartCoroutine( DOFInitializationProcessCoroutine() );
    }

    private IEnumerator DOFInitializationProcessCoroutine() {
        DOFMessageAD.showProgressDialog("DOF", "LOADING");
        Debug.Log("Initialization: Get sever to use");
        RetrieveServerToUse();

        // Each yield return 1 waits a single frame, so these loops poll until the flag flips.
        while ( InterScene.Instance.settings.DidReceiveServerToUse == false ) {
            yield return 1;
        }
        DOFMessageAD.hideProgressDialog();
        Debug.Log("Initialization: Init web data resource");
        WebviewManager.Instance.Init();

        // Both must hold: downloading finished and the webview's blank start-up showing done.
        while ( WebResourceManager.Instance.IsDownloading ||
                WebviewManager.Instance.HasShownAndHideBlankForInitiation == false ) {
            yield return 1;
        }

        Debug.Log("Initialization: Load asset bundle");
        BundleLoader.Instance.LoadResources();

        while ( BundleLoader.Instance.IsLoaded == false ) {
            yield return 1;
        }

        Debug.Log("Initialization: Initialization Completed. Show Notice Page Now.");
        GetNotice();
    }
    #endregion
    private void GetNotice() {
        StartCoroutine( GetNoticeCoroutine() );
    }

    private IEnumerator GetNoticeCoroutine() {
        WWWForm tmp = new WWWForm();
        tmp.AddField("Dof", 1);

        WWW www = new WWW("http://notice.example/notice_" + InterScene.Instance.settings.LanguageString, tmp);

        yield return www;

        if(www.isDone == true && www.error == null) {
            // An empty body means no notice: logo, delayed thunder, taps on.
            if(www.bytes.Length == 0) {
                if(InterScene.Instance.settings.showLog) {
                    Debug.Log("No notice");
                }
                ShowLogo();
                StartCoroutine(SoundPlay());
                getInput = true;
                ShowNextButton(logoYWithOutNotice);
            } else {
                // Proceed Message exist
                if(www.text[0] == '1') {
                    if(InterScene.Instance.settings.showLog) {
                        Debug.Log("Notice exist but game can proceed");
                    }
                    // First character '1' allows tapping past the notice; any other value leaves
                    // getInput false until OnExitWebviewWithE sets it.
                    getInput = true;
                } else {
                    if(InterScene.Instance.settings.showLog) {
                        Debug.Log("Notice exist but game can proceed");
                    }
                    getInput = false;
                }
                // Text starts after the first two characters; e.g. a body "1\nHello" enables
                // tapping and shows "Hello". A body of two or fewer characters shows nothing.
                if( www.text.Length > 2) {
                    ShowNotice(www.text.Substring(2));
                }
                ShowNextButton(logoYWithNotice);
            }
        } else {
            // A failed request skips the notice screen and authenticates directly.
            TryAuthentication();
        }
    }

    private void PrepareAnimation() {
        logoObject.renderer.enabled = false;
        instructionObject.renderer.enabled = false;
    }

    private IEnumerator SoundPlay() {
        yield return new WaitForSeconds(thunderWait);
        thunderAudio.Play();
    }

    private void ShowNotice(string contents) {
        if(InterScene.Instance.settings.showLog) {
            Debug.Log("Notice " + contents);
        }
        noticeText.Text = contents;
    }

#region HO Tween

    private void ShowLogo() {
        logoObject.renderer.enabled = true;
        // Shrinks to a hundredth then tweens back over one second, e.g. scale 2 goes to 0.02 and
        // grows to 2 again.
        logoObject.transform.localScale = logoObject.transform.localScale / 100;
        HOTween.To(logoObject.transform, 1, new TweenParms().Prop("localScale", logoObject.transform.localScale * 100));
    }

    private void ShowNextButton(float nextButtonPosition) {
        instructionObject.transform.localPosition = new Vector3(instructionObject.transform.localPosition.x, nextButtonPosition, instructionObject.transform.localPosition.z);
        instructionObject.renderer.enabled = true;
        // Starts fully transparent; after a 1-second delay the alpha tweens to 1 and back forever,
        // as Loops(-1) with Yoyo repeats without end.
        instructionObject.renderer.material.color = new Color(1, 1, 1, 0);
        HOTween.To(instructionObject.renderer.material, 1, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Delay(1).Loops(-1, LoopType.Yoyo));

        RalratiaUser.Instance.ShowGVBanner(1, true);
    }

#endregion
    #region button callback
    public void OnNextButton() {
        // Taps are ignored while web resources are still downloading.
        if(WebResourceManager.Instance.IsDownloading) {
            return;
        }
        audio.Play();
        TryAuthentication();
        // Clearing getInput stops further clicks in Update from starting authentication again.
        getInput = false;
    }
    #endregion

    public void OnExitWebviewWithE() {
        if(InterScene.Instance.settings.showLog) {
            Debug.Log("Exit with E");
        }
        getInput = true;
        RalratiaUser.Instance.HideGVBanner();
        RalratiaUser.Instance.HideGVLiveButton();
    }

    private void TryAuthentication() {
        gameObject.GetComponent<AuthenticationManager>().TryAuth();
    }

    private void RetrieveServerToUse() {
        gameObject.GetComponent<AuthenticationManager>().GetWhatTypeToUse();
    }

    private void SetRatings() {
        // Hidden by default; shown for any platform other than Ralratia and GP, and for GP only
        // when the language is ko.
        ratingsMark.SetActive(false);

        if(InterScene.Instance.settings.Platform != Platform.Ralratia) {
            if(InterScene.Instance.settings.Platform != Platform.GP ||
               InterScene.Instance.settings.Language == Language.ko) {
                ratingsMark.SetActive(true);
            }
        }
    }
}
