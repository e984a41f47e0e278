/*
 * Loads one fortification result from the web server and hands it to FortificationAnimation. Start
 * requests the record for the ID stored on InterScene. When the record arrives it is kept in
 * recentFortificationData, which both public properties read. The before and after cards are then
 * built, the animation is started and the upgrade is logged. The exit handler returns to the main
 * scene and opens the inventory.
 */
using UnityEngine;

/// <summary>
/// manage fortification scene
/// </summary>
public class FortificationManager : MonoBehaviour {
	
	private WebFortificationData recentFortificationData;
	[SerializeField] private FortificationAnimation fortificationAnimation;
	
	// buffer for storing card
	private DuelCard previousCard;
	private DuelCard newCard;
	
	/// <summary>
	/// Both properties read the stored record, so they can be used only after it has arrived;
	/// FortificationAnimation reads them during its phases.
	/// </summary>
	public FortificationType FortificationType{
		get{return recentFortificationData.type;}
	}
	
	public FortificationResultType FortificationResultType{
		get{ return recentFortificationData.result;}
	}
	
	void Start(){
		


		RequestFortificationInfo(InterScene.Instance.fortificationID);		
	}
	
	
	#region DOF Web Server
	
	void RequestFortificationInfo(string fortificationID){
		RPCFortification rpc = RPCFactory.NewRPC(DOFRPCType.Fortification) as RPCFortification;
		rpc.FortifiedCardReceived += new System.Action<WebFortificationData>(OnForitificationDataArrive);
		rpc.RetrieveFortifyingCard(fortificationID);
	}
	
	void OnForitificationDataArrive(WebFortificationData webFortificationData){
		recentFortificationData = webFortificationData;

		// An exception in card creation, animation start or logging is only logged, and the steps
		// after it are skipped.
		try{
		
		CreateCards();
		
		// Play Coroutine
		
		PlayAnimation();
		
		// Logging
		System.Collections.Generic.Dictionary<string, string> logParams = new System.Collections.Generic.Dictionary<string, string>();
		logParams.Add("Previous Card", recentFortificationData.prevCardInfo.cardName);
		// The result card is optional, so its name is logged only when present.
		if(recentFortificationData.currentCardInfo != null)
			logParams.Add("Result Card", recentFortificationData.currentCardInfo.cardName);
		// The event name is a fixed prefix plus the record's rank; for example, rank 3 gives
		// "7_Upgrade_3".
		FlurryUser.Instance.Log (true, "7_Upgrade_" + recentFortificationData.rank, logParams, false);
		}
		catch(System.Exception e){
			Debug.Log(e);
		}
	}
	
	#endregion
	
	#region Card manage
	
	void CreateCards(){
		
		previousCard = DuelCardFactory.MakeCard(recentFortificationData.prevCardInfo);
		
		newCard = DuelCardFactory.MakeCard(recentFortificationData.currentCardInfo);
		

	}
	
	#endregion
	
	#region play animation



	void PlayAnimation(){
		fortificationAnimation.InitContents(previousCard, newCard);
		fortificationAnimation.PlayUpgradeAnimation();
		
	}
	

	#endregion
	
	#region Call from UI
	
	void OnExitButton(){


		// The exit is ignored while resources are downloading.
		if(WebResourceManager.Instance.IsDownloading)
			return;
	
		SceneLoader.Instance.MoveToMain(true, true);
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
		
		WebviewManager.Instance.OpenInventoryWithRecentData();
		
	}
	
	#endregion
}
