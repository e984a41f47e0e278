/*
 * Holds one card visualization at a fixed point in the duel scene and, in each LateUpdate, turns
 * that card toward the main camera when asked to. AddVisual and RemoveVisualt keep occupationCount
 * in step with the assigned visualization, and Occupied reads that count. Position moves the
 * reported point when IsNoneMarked is set. Start caches the camera values that LateUpdate reads.
 */
using UnityEngine;
using System.Collections.Generic;

/**
* @class	DuelAnimationPositionSlot
* @brief	Duel Camera Position Slot that place the card visualization with layout and information
*/
public class DuelAnimationPositionSlot : MonoBehaviour 
{
	/// <summary>
	/// Counts placements. Occupied is true for any value above zero, so a count of zero or below
	/// reads as free.
	/// </summary>
	public int occupationCount;
	private bool isNoneMarked = false;
	public int id = 0;
	public DuelCardVisualization visualization = null;
	// Properties
	public bool shouldFliped = false;
	public bool shouldSide = false;
	public bool shouldMoveImmediately = false;
	public bool shouldFaceCamera = false;
	public bool shouldBasedOnPerpendicular = false;
	public float wait, timeToMove = 2f, smallRotation = 5f;
	
	public List<DuelAnimationPositionSlot> ignoreWaitAgainst = null;
	public List<DuelCardVisualization> previouslyVisitedCards = null;

	// Use this for initialization
	void Start () 
	{
		// LateUpdate reads both cached values, so the main camera needs a
		// DuelSceneMainCameraPosition component for facing to work.
		mainCameraPosition = Camera.mainCamera.GetComponent<DuelSceneMainCameraPosition>();
		if (mainCameraPosition != null) 
		{
			cameraTransform = mainCameraPosition.transform;
		}
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		if (visualization != null && shouldFaceCamera) 
		{
			if (!shouldBasedOnPerpendicular)
			{
				Vector3 lookingDirection = cameraTransform.position - transform.position;
				// Zeroing x keeps the direction in the y-z plane, so FromToRotation from up only
				// tilts the card about the x axis.
				lookingDirection.x = 0;
				
				Quaternion lookingRotation;
				if (shouldFliped)
					lookingRotation = Quaternion.FromToRotation(Vector3.up, lookingDirection);
				else
					lookingRotation = Quaternion.FromToRotation(Vector3.up, lookingDirection);				
				
				visualization.transform.localRotation = lookingRotation;
			}
			else 
			{
				if (shouldFliped)
				{
					visualization.transform.localRotation = mainCameraPosition.focusToCameraRotationForFlipped;
					// Adds a half turn about y on top of the flipped camera rotation; the 360
					// about x is a full turn.
					visualization.transform.Rotate(new Vector3(360, 180, 0));
				}
				else
					visualization.transform.localRotation = mainCameraPosition.focusToCameraRotationForNoneFlipped;
			}
		}
	}
		
	public void AddVisual(DuelCardVisualization inputVisualization)
	{
		visualization = inputVisualization;
		++occupationCount;
	}

	public void RemoveVisualt(DuelCardVisualization inputVisualization)
	{
		visualization = null;
		--occupationCount;
	}

	// for Camera
	private Transform cameraTransform = null;
	private DuelSceneMainCameraPosition mainCameraPosition = null;

	// Information
	public bool Occupied 
	{
		get{
			if (occupationCount > 0)
				return true;

			return false;
		}
	}
	
	public bool IsNoneMarked
	{
		get {
			return isNoneMarked;
		}
		set {
			isNoneMarked = value;
		}
	}

	public Vector3 Position 
	{
		get{
			// A marked slot reports a point 1.3 units lower and 1.3 units further along negative
			// z. For example, (0,5,0) becomes (0,3.7,-1.3).
			if (false == isNoneMarked)
				return transform.position;
							
			else return transform.position + new Vector3(0f, -1.3f, -1.3f);
		}
	}	
}
