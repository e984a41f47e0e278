/*
 * Shows a card-effect image for a timed span: it loads the image, places and sizes it, then
 * animates it with HOTween while keeping the renderer hidden outside the animation. ShowEffect
 * first calls StopHotween, so a new effect never overlaps the previous one's tweens. In the fade
 * mode the alpha goes from 0 to 1, and in the burst mode an opaque image scales up twenty-fold;
 * both modes end with a fade-out.
 */
using UnityEngine;
using Holoville.HOTween;

public class DuelSceneCardEffectImage : MonoBehaviour {

	public ResizingImageLoader resizingImageLoader;

	// Use this for initialization
	void Start ()
	{
		// Stays hidden until a fade-in tween's OnStart turns the renderer on.
		this.transform.renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

	
	}

	public void ShowEffect(string path, bool shouldNotScaleBurst, Vector2 position, Vector3 size, float startAfter, float fadeInDuration, float stayDuration, float fadeOutDuration)
	{
		StopHotween();
		resizingImageLoader.LoadImageWithFixedSize(path);
		transform.position = new Vector3(position.x, position.y, this.transform.position.z);
		transform.localScale = size;

		if(shouldNotScaleBurst){
			this.transform.renderer.material.color = new Color(0f,0f,0f,0f);
			HOTween.To(this.transform.renderer.material, fadeInDuration, new TweenParms().Prop("color",new Color(0f,0f,0f,1f)).Ease(EaseType.EaseOutQuad).OnStart(delegate(){this.transform.renderer.enabled = true;}).Delay(startAfter));
			// The fade-out waits for the delay, fade-in and hold to finish; e.g. 0.5 + 0.2 + 1
			// gives 1.7 s after the call.
			HOTween.To(this.transform.renderer.material, fadeOutDuration, new TweenParms().Prop("color",new Color(0f,0f,0f,0f)).Ease(EaseType.EaseOutQuad).OnComplete(delegate(){this.transform.renderer.enabled = false;}).Delay(startAfter + fadeInDuration + stayDuration));
		}else{
			this.transform.renderer.material.color = new Color(0f,0f,0f,1f);
			// The target is twenty times the size just set, so (1,1,1) grows to (20,20,20) over
			// fadeInDuration.
			HOTween.To(this.transform, fadeInDuration, new TweenParms().Prop("localScale",transform.localScale * 20f).Ease(EaseType.EaseOutQuad).OnStart(delegate(){this.transform.renderer.enabled = true;}).Delay(startAfter));
			HOTween.To(this.transform.renderer.material, fadeOutDuration, new TweenParms().Prop("color",new Color(0f,0f,0f,0f)).Ease(EaseType.EaseOutQuad).OnComplete(delegate(){this.transform.renderer.enabled = false;}).Delay(startAfter + fadeInDuration + stayDuration));
		}
	}

	public void StopShowingEffect()
	{
		StopHotween();
	}

	void StopHotween()
	{
		// Completing before killing leaves the transform and material at their end values instead
		// of midway.
		HOTween.Complete(this.transform);
		HOTween.Complete(this.transform.renderer.material);
		HOTween.Kill(this.transform);
		HOTween.Kill(this.transform.renderer.material);
		// Killed tweens run no OnComplete, so the renderer is hidden here explicitly.
		this.transform.renderer.enabled = false;
	}

	void OnDestroy()
	{
		HOTween.Kill(this.transform);
		HOTween.Kill(this.transform.renderer.material);
	}
}
