/*
 * Sends each caption string to the scroll caption, logging it first when isDebug is set.
 */
using UnityEngine;

public class NativeCaptionInterface : MonoBehaviour {
	public bool isDebug = false;
	public ScrollCaption scroll;
   public void Start () {
		
		}
		public void Fire(string contentToFire) {
		if(isDebug) Debug.Log(contentToFire);
		scroll.PushCaptionContents(contentToFire);
	}
   public void OnDisable () {
	
	}
	
	public void ShowCaption() {
		
	}
	
	public void HideCaption() {
		
	}
}
