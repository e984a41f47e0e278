/*
 * Shows or hides looping fire, water and woods sprite effects from three flags. Start sets each
 * clip to loop and hides all three. ShowEffect with arguments stores the flags and then applies
 * them. An enabled effect turns on its renderer and starts playing if idle; a disabled one is
 * hidden, stopped and rewound, so it starts from its first frame when shown again.
 */
using UnityEngine;

public class DuelStateEffectAnimator : MonoBehaviour {
	
	public bool isFire;
	public bool isWater;
	public bool isWoods;
	
	public EasyMotion2D.SpriteRenderer fireRender;
	public EasyMotion2D.SpriteAnimation fireAnimation; 
	
	public EasyMotion2D.SpriteRenderer waterRender;
	public EasyMotion2D.SpriteAnimation waterAnimation;
	
	public EasyMotion2D.SpriteRenderer woodsRender;
	public EasyMotion2D.SpriteAnimation woodsAnimation;
	
	public void Start () {
		// Only clips that exist are set to loop, and Play is skipped later for a null clip.
		if ( fireAnimation.clip != null ) fireAnimation.clip.wrapMode = WrapMode.Loop;
		if ( waterAnimation.clip != null ) waterAnimation.clip.wrapMode = WrapMode.Loop;
		if ( woodsAnimation.clip != null ) woodsAnimation.clip.wrapMode = WrapMode.Loop;
		
		ShowEffect ( false, false, false );
	}
	
	public void ShowEffect ( bool fire, bool water, bool woods ) {
		isFire = fire;
		isWater = water;
		isWoods = woods;
		
		ShowEffect ();
	}
	
	public void ShowEffect ()
	{
		if ( isFire ){
			fireRender.renderer.enabled = true;
			fireRender.enabled = true;
			
			// The isPlaying check keeps a running loop from restarting when ShowEffect is called
			// repeatedly.
			if ( !fireAnimation.isPlaying && fireAnimation.clip !=null ) fireAnimation.Play();
		}else {
			fireRender.renderer.enabled = false;
			fireRender.enabled = false;
			fireAnimation.Stop();
			fireAnimation.Rewind();
		}
		
		if ( isWater ){
			waterRender.renderer.enabled = true;
			waterRender.enabled = true;
			if ( !waterAnimation.isPlaying && waterAnimation.clip !=null ) waterAnimation.Play();
		} else {
			waterRender.renderer.enabled = false;
			waterRender.enabled = false;
			waterAnimation.Stop();
			waterAnimation.Rewind();
		}
		
		if ( isWoods ) {
			woodsRender.renderer.enabled = true;
			woodsRender.enabled = true;
			if (!woodsAnimation.isPlaying && woodsAnimation.clip !=null ) woodsAnimation.Play(); 
		} else {
			woodsRender.renderer.enabled = false;
			woodsRender.enabled = false;
			woodsAnimation.Stop();
			woodsAnimation.Rewind();
		}
	}
}
