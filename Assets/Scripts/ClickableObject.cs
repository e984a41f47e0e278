/*
 * Detects left-button clicks on this object by casting a ray from a camera against its own
 * collider during LateUpdate. A hit runs a short coroutine that raises ClickHappend. A miss raises
 * ClickHappendButNotThisObject. Clicks are ignored while the UI manager reports a recent button
 * use.
 */
using UnityEngine;
using System.Collections;

public class ClickableObject : MonoBehaviour {
	public Vector3 colliderSize;
	public Camera cameraToConcern;
	public event System.Action ClickHappend, ClickHappendButNotThisObject;
	private bool buttonDown;
	
	// Use this for initialization
	private void Start () {
		// Replaces any camera assigned in the inspector with the main camera.
		cameraToConcern = Camera.mainCamera;
		
		if(collider == null) {
			BoxCollider colliderComponent = this.gameObject.AddComponent<BoxCollider>();
			// A BoxCollider sized from colliderSize is added only when the object has no collider
			// of its own.
			colliderComponent.extents = colliderSize;
		}
	}
	
	protected virtual IEnumerator coHandleButtonPress() {
		buttonDown = true;
		
		if(ClickHappend != null) ClickHappend();
		
		yield return new WaitForSeconds(0.1f);
		
		buttonDown = false;
	}
	
	protected virtual void LateUpdate() {
		// check if global button should ignore
		if(InterScene.Instance.uiManager.IsRecentlyButtonUsed) return;
		
		// buttonDown stays true for 0.1 seconds after a hit, so presses during that window are
		// skipped.
		if(buttonDown == false && Input.GetMouseButtonDown(0)) {
			
			Ray ray = cameraToConcern.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(collider.Raycast(ray, out hit, 100000000.0f)) {
				StartCoroutine(coHandleButtonPress());
			}else if(ClickHappendButNotThisObject != null) {
				ClickHappendButNotThisObject();
			}
		}
	}
}
