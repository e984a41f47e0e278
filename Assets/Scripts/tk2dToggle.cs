/*
 * A pause-tolerant button that flips a stored on/off value on each completed press and shows one
 * of two up sprites for it. Awake resolves both sprite names to ids once. The press coroutine
 * tracks the pointer while the button is held. On release over the collider, it messages the
 * target object according to the value before the flip, then flips the value and redraws. Setting
 * ToggleValue redraws but sends no message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// tk2d toggle
/// </summary>
public class tk2dToggle : tk2dButtonIgnoreAnimationWhenPause
{	
	#region variable
	
	int buttonUpSpriteToggleOnId = -1;
	int buttonUpSpriteToggleOffId = -1;
	
	// toggle 값 ( false, true )
	bool toggleValue;
	public string buttonUpSpriteToggleOn = "button_up";
	public string buttonUpSpriteToggleOff = "button_up";
	
	public string messageNameWhenToggleOn = string.Empty;
	public string messageNameWhenToggleOff = string.Empty;
	#endregion
	
	#region property
	public bool ToggleValue{
		set{
			toggleValue = value;
			
			SetToggleButtonAppearanceAuto();
		}
		get{
			return toggleValue;
		}
	}
	#endregion
	
	
	#region override
	protected override void Awake ()
	{
		base.Awake ();
		
		
		// Both names default to the same sprite, so the two states look alike unless they are set
		// in the inspector.
		buttonUpSpriteToggleOnId = sprite.GetSpriteIdByName(buttonUpSpriteToggleOn);
		buttonUpSpriteToggleOffId = sprite.GetSpriteIdByName(buttonUpSpriteToggleOff);
	}
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	/// <summary>
	/// 코루틴이 toggle로 수정되도록 오버라이드함
	/// </summary>
	protected override IEnumerator coHandleButtonPress() {
		if(shouldReact==false){
			yield break;
		}
		
		// Update starts a press only while buttonDown is false, so this blocks overlapping presses
		// until the end of the coroutine.
		buttonDown = true;
		bool buttonPressed = true;
		Vector3 defaultScale = transform.localScale;
		
		yield return StartCoroutine(coScale(defaultScale, 1f, targetScale));
		
		PlaySound(buttonDownSound);
		sprite.spriteId = buttonDownSpriteId;
		
		while (Input.GetMouseButton(0)) {
			Ray ray = viewCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hitInfo;
			bool colliderHit = (collider.Raycast(ray, out hitInfo, 1e+08f));
			if (buttonPressed && !colliderHit) {
				yield return StartCoroutine(coScale(defaultScale, targetScale, 1f));
				PlaySound(buttonUpSound);
				
				// button appearance 셋
				SetToggleButtonAppearanceAuto();
				
				buttonPressed = false;
			}
			else if (!buttonPressed & colliderHit) {
				yield return StartCoroutine(coScale(defaultScale, 1f, targetScale));
				PlaySound(buttonDownSound);
				sprite.spriteId = buttonDownSpriteId;
				buttonPressed = true;
			}
			yield return 0;
		}
		if (buttonPressed) {
			yield return StartCoroutine(coScale(defaultScale, targetScale, 1f));
			PlaySound(buttonPressedSound);
			sprite.spriteId = buttonPressedSpriteId;
			

			// send message to target object
			if(targetObject){
				// Example: with the value false, a tap sends messageNameWhenToggleOff. The value
				// then becomes true, and the on sprite replaces the pressed sprite set just above.
				if(toggleValue==true){
					targetObject.SendMessage(messageNameWhenToggleOn);
				}else{
					targetObject.SendMessage(messageNameWhenToggleOff);
				}
			}
			// toggle
			toggleValue = !toggleValue;
			
			// button appearance 셋
			SetToggleButtonAppearanceAuto();
			
			yield return StartCoroutine( WaitForRealtime(pressedWaitTime));
		}
		buttonDown = false;
	}
	#endregion
	
	
	#region  custom method
	public void SetToggleButtonAppearanceAuto(){
		// The ToggleValue setter may run before sprite is assigned, so it is looked up on this
		// object; if there is none, nothing changes.
		if(sprite == null){
			sprite = GetComponent<tk2dSprite>();
		}
		if(sprite == null){
			return;
		}
		
		if(toggleValue==true){
			sprite.spriteId = buttonUpSpriteToggleOnId;
		}else{
			sprite.spriteId = buttonUpSpriteToggleOffId;
		}
	}
	#endregion
}
