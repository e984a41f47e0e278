/*
 * Gives scene-wide access to one DuelInputManager through Instance and routes UI button events.
 * The camera-view press is passed on to uiManager, and Update calls CheckInput every frame.
 */
using UnityEngine;

public class DuelInputManager : MonoBehaviour {
	#region Singleton Codes
	public bool isDebug = false;
	
	private static DuelInputManager instance;
	public static DuelInputManager Instance {
		get {
			// On first use, reuses the component on a GameObject named "DuelInputManager", adds
			// one to it, or creates that object; the result is then cached.
			if(instance == null) {
				GameObject obj = GameObject.Find("DuelInputManager");
				if (obj != null) {
					DuelInputManager script = obj.GetComponent<DuelInputManager>();
					if (script != null) {
						instance = script;
					} else {
						instance = obj.AddComponent<DuelInputManager>();
					}
				} else {
					GameObject newObj = new GameObject("DuelInputManager");
					instance = newObj.AddComponent<DuelInputManager>();
				}
			}
			return instance;
		}
	}
	#endregion
	
	public DuelSceneUIManager uiManager;
	
	// Update is called once per frame
	private void Update () {
		CheckInput();
	}
	
	#region UI Event Handling
	public void OnCameraViewButton() {
		this.uiManager.OnUserPressCameraButton();
	}
	
	public void OnHandMonsterCardSelect(int id) {
		
	}
	
	public void OnHandMonsterCardSelectionComplete() {
		
	}
	
	public void OnHandTacticsCardSelect(int id) {
		
	}
	
	public void OnHandTaticsCardSelectionComplete() {
		
	}
	
	public void OnBattleZoneRetreatingMonsterCardSelect(bool isLeft) {
		
	}
	#endregion
	
	private void CheckInput() {
	}
}
