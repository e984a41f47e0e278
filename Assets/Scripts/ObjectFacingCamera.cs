/*
 * In each LateUpdate, copies the camera's flipped focus rotation into the local rotation, then
 * applies rotateFactor.
 */
using UnityEngine;

public class ObjectFacingCamera : MonoBehaviour {

	public DuelSceneMainCameraPosition mainCameraPosition;
	public Vector3 rotateFactor;

	private void Start () {

	}

	private void LateUpdate () {
		transform.localRotation = mainCameraPosition.focusToCameraRotationForFlipped;
		transform.Rotate(rotateFactor);
	}
}
