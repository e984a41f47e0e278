/*
 * Moves a UI element from place1 to place2 while scaling it, and can make it hop for a given time.
 * Start places it at place1 with originalScale and, in MOVE_AND_ZOOM mode, begins the move after
 * startAfter seconds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class DuelSceneUIAnimation : MonoBehaviour {

	public UIAnimationMode animationMode;
	public Vector3 place1;
	public Vector3 place2;
	public Vector3 originalScale;
	public Vector3 resultScale;
	public float movementDuration = 1;
	public float startAfter = 1;

	void Start () {
		transform.localPosition = place1;
		transform.localScale = originalScale;
		if (animationMode == UIAnimationMode.MOVE_AND_ZOOM) {
			MoveAndScaleThenRotate();
		}
	}

	public void MoveAndScaleThenRotate()
	{
		HOTween.To(transform, movementDuration, new TweenParms().Prop("localPosition", place2).Ease(EaseType.EaseInQuad).Prop("localScale", resultScale).Delay(startAfter));
	}

	public void Hopping(float duration)
	{
		StartCoroutine(HoppingCoroutine(duration));		
	}

	IEnumerator HoppingCoroutine(float duration)
	{
		Vector3 tmpPosition = transform.localPosition;
		// The element hops 10 units up and back, 0.3 s each way, for at most 100 loops (30 s). It
		// is usually cut short after duration.
		Tweener tmp = HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition",transform.up * 10, true).Ease(EaseType.EaseOutQuad).Loops(100, LoopType.Yoyo));
		yield return new WaitForSeconds(duration);
		HOTween.Kill(tmp);
		// The element glides back to the position saved before hopping, because killing the tween
		// leaves it mid-hop.
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition",tmpPosition).Ease(EaseType.EaseOutQuad));
	}
}
