/*
 * Drives the matchmaking screen's loading gauge. Start creates the gauge from its prefab, then
 * subscribes to the match maker's phase and error events and to the static web-information event
 * on DuelManagerForInterScene, and each handler forwards its event to the gauge. OnDestroy removes
 * the same three handlers, and OnBack disconnects the match maker and returns to the main scene.
 */
using UnityEngine;

/// <summary>
/// connection scene GUI.
/// </summary>
public class ConnectionSceneGUI : MonoBehaviour {


	// add avatar to multiplay matchmaking
	public MainSceneLoader loader;
	
	[SerializeField] private MatchMaker matchMaker;
	
	[SerializeField] private Transform loadingGuagePrefab;
	private LoadingGauge loadingGauge;

	void Start(){
		loadingGauge = (Instantiate(loadingGuagePrefab) as Transform).GetComponent<LoadingGauge>();
		matchMaker.phaseEventHappened += ShowPhaseEvent;
		matchMaker.errorEvetnHappened += ShowErrorEvent;
		
		DuelManagerForInterScene.WebInformationAvail += OnWebInfoAvail;
		
		
	}
	
	void OnDestroy(){
		
		matchMaker.phaseEventHappened -= ShowPhaseEvent;
		matchMaker.errorEvetnHappened -= ShowErrorEvent;
		
		// The event is static, so without this removal it would keep a reference to this destroyed
		// component and go on calling its handler.
		DuelManagerForInterScene.WebInformationAvail -= OnWebInfoAvail;	
	}

	#region image
	public void ShowPhaseEvent(int phase, int tierLevel){
		loadingGauge.ShowPhase(phase, tierLevel, false);
	}
	
	 public void ShowErrorEvent(int error){
		loadingGauge.ShowError(error);
	}
	#endregion
	
	#region tag
	public void OnWebInfoAvail(){
		if(loadingGauge != null)
			loadingGauge.ShowEndPhase(true);
	}
	#endregion

	#region UI
	public void OnBack(){
		
		
		matchMaker.Disconnect();
		SceneLoader.Instance.MoveToMain(false, true);
	}
	
	#endregion
}
