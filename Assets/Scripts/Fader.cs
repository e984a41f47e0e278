/*
 * Fades this object's material colour between transparent and opaque black, either tweened over
 * time seconds with HOTween or set at once, and fades in on Start. Each method first kills the
 * tween in tempTween, so only one fade drives the colour at a time.
 */
using UnityEngine;
using Holoville.HOTween;

public class Fader : MonoBehaviour {
	public float time;
	/// <summary>
	/// The running fade, kept so that the next call can kill it.
	/// </summary>
	private Tweener tempTween;
	// Use this for initialization
	protected virtual void Start () {
		StartFadeIn();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void StartFadeOut() {
		if( tempTween != null ) {
			HOTween.Kill(tempTween);
		}
		tempTween = HOTween.To(
			transform.renderer.material,
			time,
			new TweenParms().Prop("color", new Color(0,0,0,1))
		);
	}
	
	public void StartFadeIn() {
		if( tempTween != null ) {
			HOTween.Kill(tempTween);
		}
		tempTween = HOTween.To(
			transform.renderer.material,
			time,
			new TweenParms().Prop("color", new Color(0,0,0,0))
		);
	}
	
	public void FadeOutImmediately() {
		if( tempTween != null ) {
			HOTween.Kill(tempTween);
		}
		transform.renderer.material.color = new Color(0,0,0,1);
	}
	
	public void FadeInImmediately() {
		if( tempTween != null ) {
			HOTween.Kill(tempTween);
		}
		transform.renderer.material.color = new Color(0,0,0,0);	
	}
}
