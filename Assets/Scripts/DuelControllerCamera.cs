/*
 * Maps named camera requests to view modes of the shared camera manager. It forwards fade calls to
 * the white card and the screen fader, reaching all of them through the controllers inherited from
 * DuelControllerBase.
 */
using UnityEngine;

/**
* @class	DuelControllerCamera
* @brief	Controller class of duel camera in duel scene
*/
public class DuelControllerCamera : DuelControllerBase
{
	public void SetCameraBirdView() {
		controllers.cameraManager.SetCameraViewMode(CameraViewMode.LargeScene);
	}
	
	public void SetCameraMyZone() {
		controllers.cameraManager.SetCameraViewMode(CameraViewMode.SeeMyHand);
	}
	
	public void SetCameraMyZoneForTactics() {
		// Skips the view switch only when neither hand holds any tactics card.
		if (controllers.myHand.PossessingTacticsCards.Count == 0 && 
		    controllers.yourHand.PossessingTacticsCards.Count == 0) {
			return;
		}
		
		SetCameraMyZone();
	}
	
	public void SetCameraMonster() {
		controllers.cameraManager.SetCameraViewMode(CameraViewMode.MonsterAnimationMode);
	}
	
	public void SetCameraBattleField() {
		controllers.cameraManager.SetCameraViewMode(CameraViewMode.SeeBattleField);
	}
	
	public void ShowWhiteCard() {
		controllers.whiteCard.StartFadeOut();
	}
	
	public void ShowWhiteCardAfter() {
		// Uses a default two-second delay.
		ShowWhiteCardAfter(2f);
	}
	
	public void ShowWhiteCardAfter(float after) {
		controllers.whiteCard.StartFadeOutAfter(after);
	}
	
	public void StartFadeIn () {
		controllers.fader.StartFadeIn();
	}
	
	public void StartFadeOut () {
		controllers.fader.StartFadeOut();
	}
	
	public void StartFadeOutImmediately() {
		controllers.fader.FadeOutImmediately();
	}
	
	
	void Update () {
		
	}
}
