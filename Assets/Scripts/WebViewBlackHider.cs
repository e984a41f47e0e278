/*
 * On start, hides itself at once while a web view is showing; otherwise it starts fading in.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WebViewBlackHider : Fader {

	protected override void Start() {
		if (WebviewManager.Instance.IsShowingWeb) {
			this.FadeOutImmediately();
		}
		else {
			this.StartFadeIn();
		}
	}
	
	private void Update () {
	}
}
