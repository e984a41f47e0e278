/*
 * A status icon whose sprite renderer starts hidden. UpdateIcon shows it with an endless blink
 * while the count is nonzero, and hides it and stops the blink at zero. Each blink fades alpha
 * from 1 to 0 over two seconds and snaps back to opaque when the loop restarts. DoBurst plays one
 * fade and then hides the renderer. Tweens on the sprite are killed when it is destroyed.
 */
using UnityEngine;

public class DuelSceneAppliedStatusIcon : MonoBehaviour {
	public tk2dTextMesh text;
	
	private tk2dSprite sprite;
	
	private void Start() {
		sprite = this.GetComponent<tk2dSprite>();
      	this.transform.renderer.enabled = false;
    }
	
	public void OnDestroy() {
		Holoville.HOTween.HOTween.Kill(sprite);	
	}
	
	public void UpdateIcon(int affectingTurns) {
		if(affectingTurns == 0) {
			this.transform.renderer.enabled = false;
			StopBlink();
		}else{
			this.transform.renderer.enabled = true;
			DoBlink();
		}
	}
	
	public void DoBurst() {
		this.transform.renderer.enabled = true;
		
		sprite.color = new Color(1f, 1f, 1f, 1f);
		Holoville.HOTween.HOTween.To(sprite, 2f, new Holoville.HOTween.TweenParms()
			.Prop("color", new Color(1f, 1f, 1f, 0f))
			.Ease(Holoville.HOTween.EaseType.EaseOutSine)
			.OnComplete(OnSpriteComplete));
	}
	
	public void DoBlink() {
		// Repeated UpdateIcon calls would otherwise stack a second looping tween on the same
		// sprite.
		if(Holoville.HOTween.HOTween.IsTweening(sprite)) return;
		sprite.color = new Color(1f, 1f, 1f, 1f);
		Holoville.HOTween.HOTween.To(sprite, 2f, new Holoville.HOTween.TweenParms()
			.Prop("color", new Color(1f, 1f, 1f, 0f))
			.Ease(Holoville.HOTween.EaseType.EaseOutSine)
			.OnComplete(OnSpriteUpdate)
			.Loops(-1));
	}
	
	public void StopBlink() {
		sprite.color = new Color(1f, 1f, 1f, 1f);
		Holoville.HOTween.HOTween.Kill(sprite);
	}
	
	private void OnSpriteUpdate() {
		if(sprite != null) sprite.color = new Color(1f, 1f, 1f, 1f);
	}
	
	private void OnSpriteComplete() {
		if(this.transform != null && this.transform.renderer != null) this.transform.renderer.enabled = false;
	}
}
