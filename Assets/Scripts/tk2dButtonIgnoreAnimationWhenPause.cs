/*
 * A tk2d button whose press animation and post-press wait keep advancing while the game's time
 * scale is zero. Update starts the press coroutine when a mouse-down ray hits this collider, but
 * only while shouldReact is set and the UI manager allows buttons. coScale and WaitForRealtime
 * then measure elapsed time from the real-time clock when paused, and from the frame delta
 * otherwise. ButtonOnOff hides the sprite and stops reactions together, or restores both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// tk2d 버튼
/// 버튼을 누르고 있는데 game 내에서 timeScale이 0인 경우 scale 애니메이션과 ping wait time 기다리는 것을 정지함
/// </summary>
public class tk2dButtonIgnoreAnimationWhenPause : tk2dButton
{
	#region variable
	float lastRealtime;
	
	// on off 참고
	public bool shouldReact = true;
	#endregion
	
	
	
	
	#region rendering
	protected override void Update ()
	{
		// This is checked before any input is read, so a button turned off through ButtonOnOff
		// ignores clicks entirely.
		if(shouldReact==false){
			return;
		}
		
		// Raycasting for mouse down is allowed even when the button is not active
		// because one clicking the button, it needs to steal input control from other pressable buttons
		// when one drags the mouse away from the button. (slider and other type of controls)
		if (!buttonDown && Input.GetMouseButtonDown(0) && InterScene.Instance.uiManager.CanButtonWork)
		{
			Ray ray = viewCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hitInfo;
			if (collider.Raycast(ray, out hitInfo, 1e+08f)) {
				StartCoroutine(coHandleButtonPress());
			}
		}
	}
	#endregion
	
	
	
	#region coroutine
	protected override IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale) 
	{
		Vector3 scale = defaultScale;
		float s = 0f;
		
		lastRealtime = Time.realtimeSinceStartup;
		
		while (s < scaleTime) 
		{
			float delta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			
			// The loop runs only while s < scaleTime, so scaleTime is positive here. With a
			// scaleTime of 0 the loop is skipped and the end scale is set at once.
			float t = Mathf.Clamp01(s / scaleTime);
				
			float scl = Mathf.Lerp(startScale, endScale, t);
			scale = defaultScale * scl;
			transform.localScale = scale;
			
			// time scale 이 0인 경우
			if(Time.timeScale==0){
				s+=delta;
			}else{
				s += Time.deltaTime;
			}
			
			yield return 0;
		}
		transform.localScale = defaultScale * endScale;
	}
	
	
	protected virtual IEnumerator WaitForRealtime(float time){
		float s = 0f;
			
		lastRealtime = Time.realtimeSinceStartup;
		
		while (s < time)
		{
			float delta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			
			// time scale 이 0인 경우
			if(Time.timeScale==0){
				s+=delta;
			}else{
				s += Time.deltaTime;
			}
			
			yield return 0;
		}
	}
	#endregion	
	
	// on off 참고
	public void ButtonOnOff(bool on){
		float colorNumber = 0f;
		
		if(on){
			colorNumber = 1f;
			shouldReact = true;
		}else{
			colorNumber = 0f;
			shouldReact = false;
		}
		this.sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, colorNumber);
	}
}
