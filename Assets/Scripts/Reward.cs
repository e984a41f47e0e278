/*
 * Steps through reward images and captions from the report-and-reward manager, one per Next tap,
 * keeping its place in index. After the last image the Next button gives way to Exit, which opens
 * the reward package's cards or, with no package ID, asks to retry. With no image list, Start
 * exits at once.
 */
using UnityEngine;
using System.Collections;

public class Reward : MonoBehaviour {
    public ResizingImageLoader imageLoader;

    public tk2dButton nextButton;
    public tk2dButton exitButton;

    public SysFontText caption;
    /// <summary>
    /// Position of the next entry to show; incremented after each one is displayed.
    /// </summary>
    private int index;

    private string currentPath;
    private string currentString;
    
    public Fader fader;

	// Use this for initialization
	void Start () {
        if(InterScene.Instance.reportAndRewardManager.RewardImageNameList != null) {
            ShowNextButton();
            OnNextButton();
            fader.enabled = true;
        } else {
            OnExitButton();
        }
	}
    
    #region Button control

    private void ShowNextButton() {
        nextButton.renderer.enabled = true;
        nextButton.enabled = true;
        exitButton.renderer.enabled = false;
        exitButton.enabled = false;
    }

    private void ShowExitButton() {
        nextButton.renderer.enabled = false;
        nextButton.enabled = false;
        exitButton.renderer.enabled = true;
        exitButton.enabled = true;
    }
    #endregion
    #region Button callback

    private void OnNextButton() {
        // An index past either list keeps the previous path or caption, so a shorter text list
        // repeats its last caption.
        if( InterScene.Instance.reportAndRewardManager.RewardImageNameList != null &&
            InterScene.Instance.reportAndRewardManager.RewardImageNameList.Count > index) {
            currentPath = InterScene.Instance.reportAndRewardManager.RewardImageNameList[index];
        }
        if( InterScene.Instance.reportAndRewardManager.RewardTextList != null &&
            InterScene.Instance.reportAndRewardManager.RewardTextList.Count > index) {
            currentString = InterScene.Instance.reportAndRewardManager.RewardTextList[index];
        }
        StartCoroutine(OnNextButtonCoroutine(currentPath, currentString));

        GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
    }

    private IEnumerator OnNextButtonCoroutine(string path, string text) {
        // The Next button is off for 0.1 seconds while the new entry loads, which blocks double
        // taps.
        nextButton.renderer.enabled = false;
        nextButton.enabled = false;

        LoadImage(path);
        SetText(text);
        
        yield return new WaitForSeconds(0.1f);
        nextButton.renderer.enabled = true;
        nextButton.enabled = true;        

        // Runs before ++index, so it compares the entry just shown: with 3 images the exit button
        // appears while index 2 is on screen; with 1 image it appears at once.
        ProcessAfterNextCoroutine();
        ++index;
    }

    private void ProcessAfterNextCoroutine() {
        if( InterScene.Instance.reportAndRewardManager.RewardImageNameList == null ||
            InterScene.Instance.reportAndRewardManager.RewardImageNameList.Count - 1 <= index) {
            ShowExitButton();
        }
    }

	private void OnExitButton() {
		// Null and empty package IDs both mean nothing to open.
		if (InterScene.Instance.reportAndRewardManager.RewardPackageID == null ||
		    InterScene.Instance.reportAndRewardManager.RewardPackageID == string.Empty) {
			InterScene.Instance.uiManager.RetryAfterAsking ();
		}
		else
        	SceneLoader.Instance.MoveToCardOpen(InterScene.Instance.reportAndRewardManager.RewardPackageID, false);
    }
    #endregion

    #region Resources control

    private void LoadImage(string path) {
        imageLoader.LoadImageWithFixedSize(path);
    }

    private void SetText(string text) {
        caption.Text = text;
    }
    #endregion
}
