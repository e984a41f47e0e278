/*
 * Makes a tk2d button react at once: after base setup, press scaling and post-press waiting are
 * turned off.
 */
using UnityEngine;

/// <summary>
/// 누를 때 scale 애니메이션과 대기 시간이 없는 tk2d 버튼
/// </summary>
public class tk2dButtonFast : tk2dButton {
	
	// Use this for initialization
	protected override void Awake () {
		
		base.Awake ();
		
		this.targetScale = 1f;
		
		this.scaleTime = 0f;
		
		this.pressedWaitTime = 0f;
	}
}
