/*
 * Moves the main camera between set viewpoints with HOTween, tweening its position and a focus
 * point together and re-aiming at the focus on each tween update. Each Show method passes a
 * viewpoint transform, a focus transform and a duration to MoveRotate. The plain MoveRotate kills
 * this object's tweens first, so a new view replaces an unfinished move, while the delayed
 * overloads add to any running tweens. Update recomputes the focus-to-camera vector and the two
 * rotations derived from it every frame.
 */
using UnityEngine;
using Holoville.HOTween;

public class DuelSceneMainCameraPosition : MonoBehaviour {
	
	public float showingBirdViewTime = 0.5f;
	public float showingMySideTime = 0.5f;
	public float showingYourSideTime = 0.5f;
	public float showingBattleZoneTime = 0.5f;
	public float showingBattleAnimationTime = 0.5f;
	public float showingMySideForSeeingOtherTime = 0.5f;
	
	public bool easeOut = true;
	
	public Transform showingBirdView;
	public Transform showingMySide;
	public Transform showingYourSide;
	public Transform showingBattleZone;
	public Transform showingBattleAnimation;
	public Transform showingMySideForSeeingOther;
	
	
	public Transform focusForBirdview;
	public Transform focusForMySide;
	public Transform focusForYourSide;
	public Transform focusForBattleZone;
	public Transform focusForBattleAnimation;
	public Transform focusForMySideForShowingOther;
	
	private Vector3 currentFocus;
	
	public Vector3 focusToCameraVector;
	
	public Quaternion focusToCameraRotationForNoneFlipped;
	public Quaternion focusToCameraRotationForFlipped;
	
	public bool isMoving = false;
	
	/// <summary>
	/// HOTween reaches this property by the name "CurrentFocus", so renaming it breaks every focus
	/// tween.
	/// </summary>
	public Vector3 CurrentFocus {
		get{
			return currentFocus;
		}
		set{
			currentFocus = value;
		}
	}
	
	/// <summary>
	/// Exposes the transform position as a property so it can be tweened on this object alongside
	/// CurrentFocus.
	/// </summary>
	public Vector3 Position {
		get{
			return transform.position;
		}
		set{
			transform.position = value;
		}
	}
	
	void Start () {
		
	}
	
	void Update () {
		SetFocusToCameraVector();
	}
	
	/// <summary>
	/// Kills tweens targeting this object so none keep running after it is destroyed.
	/// </summary>
	void OnDestroy () {
		HOTween.Kill ( this );
	}
	
	public void ShowBirdView ()
	{
		MoveRotate ( showingBirdView.position, focusForBirdview.position, showingBirdViewTime ); 
	}
	
	public void ShowMySide ()
	{
		MoveRotate ( showingMySide.position, focusForMySide.position, showingMySideTime ); 
	}
	
	/// <summary>
	/// Starts the seeing-other move, then adds a return to my side after a 1 s delay without
	/// killing the first tween. With the 0.5 s defaults, the first move ends before the second
	/// begins.
	/// </summary>
	public void ShowMySideSeeingOther () {
		MoveRotate ( showingMySideForSeeingOther.position, focusForMySideForShowingOther.position, showingMySideForSeeingOtherTime ); 
		
		MoveRotate ( showingMySide.position, focusForMySide.position, showingMySideTime, 1f);
	}
	
	public void ShowYourSide ()
	{
		MoveRotate ( showingYourSide.position, focusForYourSide.position, showingYourSideTime ); 
	}
	
	public void ShowBattleZone ()
	{
		MoveRotate ( showingBattleZone.position, focusForBattleZone.position, showingBattleZoneTime );
	}
	
	public void ShowBattleAnimation ()
	{
		MoveRotate ( showingBattleAnimation.position, focusForBattleAnimation.position, showingBattleAnimationTime );
	}
	
	/// <summary>
	/// Running LookAt on every tween update keeps the camera aimed at the focus while that focus
	/// moves.
	/// </summary>
	public void OnTweenPosition ( TweenEvent data )
	{
		if ( transform != null ) {
			transform.LookAt(currentFocus, Vector3.up);
		}
	}
	
	public void MoveToDestination ( Vector3 destination, float time, bool easeOut )
	{
		if ( easeOut ){
			HOTween.To ( transform, time, new TweenParms().Prop ( "position", destination ).Ease (EaseType.EaseOutQuart).OnUpdate ( OnTweenPosition, new object[0]));
		} else {
			HOTween.To ( transform, time, new TweenParms().Prop ( "position", destination ).Ease (EaseType.Linear).OnUpdate ( OnTweenPosition, new object[0]));
		}
	}
	
	/// <summary>
	/// This tween has no OnUpdate, so the camera does not re-aim while only the focus moves.
	/// </summary>
	public void RotateToDestination ( Vector3 destination, float time, bool easeOut )
	{
		if ( easeOut ){
			
			HOTween.To ( this, time, new TweenParms().Prop ( "CurrentFocus", destination ).Ease (EaseType.EaseOutQuart));
		} else {
			HOTween.To ( this, time, new TweenParms().Prop ( "CurrentFocus", destination ).Ease (EaseType.Linear));
		}
	}
	
	/// <summary>
	/// Both properties share the time and EaseOutQuad easing, so position and focus arrive
	/// together.
	/// </summary>
	public void MoveRotate ( Vector3 postionDest, Vector3 rotationDest, float time )
	{
		HOTween.Kill ( this );
		HOTween.To ( this, time, new TweenParms().Prop ( "CurrentFocus", rotationDest ).Ease ( EaseType.EaseOutQuad ).Prop ("Position", postionDest ).Ease ( EaseType.EaseOutQuad ).OnUpdate ( OnTweenPosition, new object[0]));
	}
	
	public void MoveRotate ( Vector3 postionDest, Vector3 rotationDest, float time, float after )
	{
		HOTween.To ( this, time, new TweenParms().Prop ( "CurrentFocus", rotationDest ).Ease ( EaseType.EaseOutQuad ).Prop ("Position", postionDest ).Ease ( EaseType.EaseOutQuad ).OnUpdate ( OnTweenPosition, new object[0] ).Delay ( after ));
	}
	
	public void MoveRotateThenSetCameraPositionToSeeHand ( Vector3 postionDest, Vector3 rotationDest, float time, float after )
	{
		// When the move completes, switches the camera manager to SeeMyHand.
		HOTween.To ( this, time, new TweenParms().Prop ( "CurrentFocus", rotationDest ).Ease ( EaseType.EaseOutQuad ).Prop ("Position", postionDest ).Ease ( EaseType.EaseOutQuad ).OnUpdate ( OnTweenPosition, new object[0] ).OnComplete ( delegate () {
			
			DuelSequenceManager.Instance.cameraManager.SetCameraViewMode ( CameraViewMode.SeeMyHand );
			
		} ).Delay ( after ));
	}
	
	/// <summary>
	/// Example: camera (3,5,-10) with focus (0,0,0) gives (0,5,-10) once x is zeroed. The two
	/// rotations turn down or up onto that vector in the y-z plane.
	/// </summary>
	private void SetFocusToCameraVector () {
		focusToCameraVector = camera.transform.position - currentFocus;
		
		focusToCameraVector.x = 0f;
	 	focusToCameraRotationForFlipped = Quaternion.FromToRotation ( Vector3.down, focusToCameraVector );
		focusToCameraRotationForNoneFlipped = Quaternion.FromToRotation ( Vector3.up, focusToCameraVector );
	}
}
