/*
 * Keeps a child tk2dSprite at a fixed offset above its slot and bobs it with an endless yoyo
 * tween. Start finds and hides the sprite. The other methods toggle its visibility or start and
 * kill the tween.
 */
using UnityEngine;
using Holoville.HOTween;

public class DuelSceneIndicator : MonoBehaviour {

	public DuelAnimationPostionSlot slot;
	public Vector3 offset = new Vector3(0,5,3);
	private tk2dSprite sprite;

	public void ShowGizmo()
	{
		sprite.gameObject.active = true;
	}

	public void HideGizmo()
	{
		sprite.gameObject.active = false;
	}

	public void StartGizmoAnimation()
	{
		// Resetting the position first keeps the relative tween from drifting further on each
		// restart.
		sprite.transform.position = slot.transform.position + offset;
		// The sprite moves one unit along its own up axis and back, 0.3 s each way, looping
		// forever (-1) until StopGizmoAnimation kills it.
		HOTween.To(sprite.transform, 0.3f, new TweenParms().Prop("position",sprite.transform.up, true).Ease(EaseType.EaseOutQuad).Loops(-1, LoopType.Yoyo));
	}

	public void StartGizmoAnimationWithoutHopping()
	{
		sprite.transform.position = slot.transform.position + offset;
		HOTween.To(sprite.transform, 0.3f, new TweenParms().Prop("position",sprite.transform.up, true).Ease(EaseType.EaseOutQuad).Loops(-1, LoopType.Yoyo));
	}

	public void StopGizmoAnimation()
	{
		HOTween.Kill(sprite.transform);
	}

	void Start () {
		if (sprite == null) {
			sprite = gameObject.GetComponentInChildren<tk2dSprite>();
		}
		sprite.transform.position = slot.transform.position + offset;
		sprite.gameObject.active = false;
	}

}
