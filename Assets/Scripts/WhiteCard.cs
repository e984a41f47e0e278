/*
 * Fades the renderer's material color with HOTween: a single fade to transparent, the same fade
 * after a delay, or a fade in followed by a fade out. Start sets alpha to zero, and OnDestroy
 * kills any tweens on the material. Each fade out that finishes calls CompleteFadeOut, which
 * clears the main texture and hides the renderer.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WhiteCard : MonoBehaviour {

	public float time;

	private void Start () {
		this.FadeOutImmediately ();
	}

	private void Update () {
	}

	private void OnDestroy () {
		HOTween.Kill(transform.renderer.material);
	}

	public void StartFadeOut () {
		this.StartFadeOut(time);
	}

	/// <summary>
	/// Snaps to opaque black before tweening, so the fade always starts from full alpha.
	/// </summary>
	public void StartFadeOut (float time) {
		transform.renderer.enabled = true;
		transform.renderer.material.color = new Color (0, 0, 0, 1);

		HOTween.To(transform.renderer.material, time, new TweenParms().
		           Prop("color", new Color(0, 0, 0, 0)).
		           Ease(EaseType.EaseInCirc).
		           OnComplete((TweenDelegate.TweenCallback)CompleteFadeOut));
	}

	public void StartFadeOutAfter (float after) {
		StartCoroutine(this.StartFadeOutAfterCoroutine(after));
	}

	private IEnumerator StartFadeOutAfterCoroutine (float after)
	{
		yield return new WaitForSeconds(after);
		this.StartFadeOut();
	}

	public void StartFadeInOut (float fadeInDuration, float fadeOutDuration) {
		transform.renderer.enabled = true;
		transform.renderer.material.color = new Color (0, 0, 0, 0);

		HOTween.To(transform.renderer.material, fadeInDuration, new TweenParms().
		           Prop("color", new Color(0, 0, 0, 1)).
		           Ease(EaseType.EaseOutQuad));

		// This tween is delayed by fadeInDuration, so it starts as the fade in ends.
		HOTween.To(transform.renderer.material, fadeOutDuration, new TweenParms().
		           Prop("color", new Color(0, 0, 0, 0)).
		           Ease(EaseType.EaseOutQuad).
		           Delay(fadeInDuration).
		           OnComplete((TweenDelegate.TweenCallback)CompleteFadeOut));
	}

	private void CompleteFadeOut () {
		// The enabled check makes a second completion do nothing.
		if (transform.renderer.enabled) {
			transform.renderer.material.SetTexture("_MainTex", null);
			transform.renderer.enabled = false;
		}
	}

	public void FadeOutImmediately () {
		// Sets alpha to zero without hiding the renderer or starting a tween.
		if (transform.renderer.material != null) {
			transform.renderer.material.color = new Color (0, 0, 0, 0);
		}
	}
}
