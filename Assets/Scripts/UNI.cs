/*
 * Plays the intro showing both duel players. Start fills each side's avatar, name, level and wins,
 * and signature from the duel manager's user data and colors the texts, while a coroutine fades
 * in, scales up and slides elements before fading the scene out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class UNI : MonoBehaviour {
    public List<Renderer> thingShouldFadeInList;
    public List<Renderer> thingsShouldExpand;
    public Fader fader;

    public ResizingImageLoader myAvatar;
    public Vector3 myAvatarDestination;
    public ResizingImageLoader yourAvatar;
    public Vector3 yourAvatarDestination;

    public SysFontText myName;
    public SysFontText myRed;
    public SysFontText mySigniture;

    public SysFontText yourName;
    public SysFontText yourRed;
    public SysFontText yourSigniture;

    public Color nameColor;
    public Color redColor;
    public Color signitureColor;

	// Use this for initialization
	void Start () {
        StartShowing();


        // userInformation setting Myself.

        if (InterScene.Instance.duelManager.MyUserData!=null)
        {
            // The avatar texture comes from Resources under Skin/ plus the path UNILoader maps the
            // avatarId to; texts are filled only when that side's data exists.
            var img = Resources.Load("Skin/"+GetComponent<UNILoader>().LoadAvatar(InterScene.Instance.duelManager.MyUserData.avatarId)) as Texture2D;
            myAvatar.transform.renderer.material.SetTexture("_MainTex",img);

            myName.Text = InterScene.Instance.duelManager.MyUserData.nickName;
            // Two-line caption, e.g. level 5 and 12 wins give "Level: 5" over "Wins: 12".
            myRed.Text = "Level: " + InterScene.Instance.duelManager.MyUserData.level + "\nWins: " + InterScene.Instance.duelManager.MyUserData.wincount + "";
            mySigniture.Text = InterScene.Instance.duelManager.MyUserData.signiture;


        }


        if (InterScene.Instance.duelManager.YourUserData!=null)
        {
            var img = Resources.Load("Skin/"+GetComponent<UNILoader>().LoadAvatar(InterScene.Instance.duelManager.YourUserData.avatarId)) as Texture2D;
            yourAvatar.transform.renderer.material.SetTexture("_MainTex",img);

            yourName.Text = InterScene.Instance.duelManager.YourUserData.nickName;
            yourRed.Text = "Level: " + InterScene.Instance.duelManager.YourUserData.level + "\nWins: " + InterScene.Instance.duelManager.YourUserData.wincount + "";
            yourSigniture.Text = InterScene.Instance.duelManager.YourUserData.signiture;

        }

        // Colors are set even when user data is missing.
        myRed.transform.renderer.material.color = redColor;
        myName.transform.renderer.material.color = nameColor;
        mySigniture.transform.renderer.material.color = signitureColor;
        yourRed.transform.renderer.material.color = redColor;
        yourName.transform.renderer.material.color = nameColor;
        yourSigniture.transform.renderer.material.color = signitureColor;
	}
	
	// Update is called once per frame
	void Update () {
	}


    #region Animations
    
    private void StartShowing() {
        StartCoroutine(ShowingCoroutine());
    }

    private IEnumerator ShowingCoroutine() {
        // Timeline: tweens start after 0.5 s, ShowFont runs at 1 s, and the fade-out begins at 3
        // s.
        yield return new WaitForSeconds(0.5f);
        foreach(var thingShouldFadeIn in thingShouldFadeInList) {
            // Only alpha changes: RGB is copied from the current color and alpha tweens to 1.
            HOTween.To(thingShouldFadeIn.material, 1, new TweenParms().Prop("color", new Color(thingShouldFadeIn.material.color.r, thingShouldFadeIn.material.color.g, thingShouldFadeIn.material.color.b, 1)).Ease(EaseType.EaseOutQuad));
        }
        foreach(var thingShouldExpand in thingsShouldExpand) {
            // Target is ten times the current scale, so an object set up at 0.1 grows to 1; the
            // elastic ease overshoots before settling.
            HOTween.To(thingShouldExpand.transform, 1, new TweenParms().Prop("localScale", thingShouldExpand.transform.localScale * 10).Ease(EaseType.EaseOutElastic));
        }
        // Avatars move from wherever they are placed in the scene to the destinations set in the
        // public fields.
        HOTween.To(myAvatar.transform, 1, new TweenParms().Prop("localPosition", myAvatarDestination).Ease(EaseType.EaseOutQuart));
        HOTween.To(yourAvatar.transform, 1, new TweenParms().Prop("localPosition", yourAvatarDestination).Ease(EaseType.EaseOutQuart));
        yield return new WaitForSeconds(0.5f);
        ShowFont();
        yield return new WaitForSeconds(2);
        fader.StartFadeOut();
    }

    private void ShowFont() {
    }
    #endregion
}
