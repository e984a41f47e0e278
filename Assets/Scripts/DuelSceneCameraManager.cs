using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class DuelSceneCameraManager : MonoBehaviour {
	
	public List<CameraViewMode> listOfButtonViewModes;
	
	public DuelSceneMainCameraPosition mainCameraPositionSystem;
	
	public Transform mainCameraPosition;
	public Transform monsterCameraPosition;
	
	private Camera monsterCamera;
	private Camera mainCamera;
	
	public DuelSceneUIManager uiManager;
	
	public event System.Action SeeingPositionChanged;
	
	public CameraViewMode currentViewMode;
	
	public bool IsCardSelectionAvail
	{
		get{
			return (currentViewMode==CameraViewMode.SeeMyHand || currentViewMode==CameraViewMode.SeeMyHandSeeingOther) && !mainCameraPositionSystem.isMoving;
		}
	}
	
	void Start () {
		monsterCamera = monsterCameraPosition.GetComponent<Camera>();
		mainCamera = mainCameraPosition.GetComponent<Camera>();
	}
	
	void Update ()
	{
	}
	
	/// <summary>
	/// Sets the camera view mode to given enum as a CameraViewMode.
	/// which is defined as each camera position system.
	/// </summary>
	/// <param name='viewMode'>
	/// Camera view mode.
	/// </param>
	public void SetCameraViewMode ( CameraViewMode viewMode )
	{
		if (viewMode == currentViewMode) {
			return;
		}
		
		switch (viewMode){
		case CameraViewMode.LargeScene:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowBirdView ();
			
			currentViewMode = viewMode;
			break;
		
		case CameraViewMode.MonsterAnimationMode:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowBattleAnimation();
			
			currentViewMode = viewMode;
			
			ShowMonsterMode();
			break;
		
		case CameraViewMode.SeeBattleField:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowBattleZone();
			
			currentViewMode = viewMode;
			break;
		
		case CameraViewMode.SeeMyHand:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowMySide();
			
			currentViewMode = viewMode;
			break;
		
		case CameraViewMode.SeeYourHand:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowYourSide();
			
			currentViewMode = viewMode;
			break;
		case CameraViewMode.SeeMyHandSeeingOther:
			HideMonsterMode();
			
			mainCameraPositionSystem.ShowMySideSeeingOther();
			
			currentViewMode = viewMode;
			break;
		}		
		
		if ( SeeingPositionChanged != null ) {
			SeeingPositionChanged();
		}
	}
	
	/// <summary>
	/// Shows the monster mode.
	/// For showing the monster effect animation.
	/// Camera changed priority and depth culling mask as well.
	/// </summary>
	public void ShowMonsterMode ()
	{
		monsterCamera.enabled = true;
		
		mainCamera.enabled = false;
	}
	
	/// <summary>
	/// Hides the monster mode.
	/// For hiding the monster effect animation.
	/// Camera changed priority and depth culling mask as well.
	/// </summary>
	public void HideMonsterMode ()
	{
		monsterCamera.enabled = false;
		
		mainCamera.enabled = true;
	}
	
	public void OnCameraButton ()
	{
		
		CameraViewMode newMode = NextCameraViewMode ();
		
		SetCameraViewMode ( newMode );
	}
	
	public CameraViewMode NextCameraViewMode () 
	{
		for ( int i = 0; i < listOfButtonViewModes.Count; i++ ) {
			if ( currentViewMode == listOfButtonViewModes[i] ) {
				if ( i == listOfButtonViewModes.Count-1 ) return listOfButtonViewModes[0];
				return listOfButtonViewModes[i+1];
			}
		}
		
		return listOfButtonViewModes[0];
	}
	
	public void HideCameraButton () {
		uiManager.camearaButton.enabled = false;
	}
	
	public void ShowCameraButton () {
		uiManager.camearaButton.enabled = true;
	}
}
