/*
 * Implements IPurchase for one store. Purchase looks up the tier in purchaseDataList and reports
 * the intended buy to the server through NetworkGO.BuyItemRequest. Only when that reply has no
 * retMessage does it open the store with the tier's paycode. The public on... callbacks then raise
 * PurchaseFailure or PurchaseSuccessful and report the outcome with BuyItemResult. recentTier
 * links these steps, so a second Purchase before the callbacks arrive changes which entry the
 * later lookup finds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOFPurchaseLG : MonoBehaviour, IPurchase 
{
	bool isInited;
	bool isPurchaseAvail;
	
	public event System.Action<string> PurchaseSuccessful;
	public event System.Action PurchaseFailure;
	
	public List<DOFTierToPurchaseData> purchaseDataList;
	
	private int recentTier;
	
	void Awake()
	{
		
	}
	
	void Start()
	{
		Init();
	}
	
	void OnDestory()
	{

	}
	
	/// <summary>
	/// Only the first call sets the flags. Later calls, from Start or from any public entry, return
	/// at once.
	/// </summary>
	public void Init() {
		if(isInited)
			return ;
		
		
		isInited = true;
		
		isPurchaseAvail = true;
	}
	
	public void Purchase(int tier) {
		Init() ;
		
		if(!isPurchaseAvail)
			return ;
		
		recentTier = tier;
		ProcessPurchase();
	}
	
	private void ProcessPurchase() {
		// A tier missing from the list makes this do nothing: no server report, no store and no
		// event.
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			if(InterScene.Instance.settings.showLog)
				Debug.Log("Report purchase: "+foundData.itemID+","+foundData.itemPaycode+","+foundData.itemPrice);
			
			// The item label is "LG_" plus the price, so price 3300 gives "LG_3300".
			// OnRalratiaRequestReceive runs when the request closes.
			NetworkGO.instance.BuyItemRequest(0, 0, 
			                                  "LG_"+foundData.itemPrice.ToString(), 
			                                  foundData.itemPaycode, foundData.itemPrice, 
			                                  "0", 0, 
			                                  new NetworkGO.CloseDele(OnRalratiaRequestReceive));
		}
	}
	
	private void OnRalratiaRequestReceive() {
		// A non-null retMessage is shown in an alert, and the flow stops here without raising
		// either event.
		if(NetworkGO.instance.retMessage != null) {
			DOFMessageAD.showAlert("DOF", NetworkGO.instance.retMessage, "OK");
		} else {
			PurchaseLGU();
		}
	}
	
	private void PurchaseLGU() {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase for LGU");;
		
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			RalratiaADBinding.PopPurchaseLGUStore(gameObject, foundData.itemPaycode);
		}
	}
	
	public void onLGUPurchaseCancel() {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Canceled");;			
		
		if(PurchaseFailure != null)
			PurchaseFailure();
		
		// Cancel passes -1 as the second argument, error passes 1, and completion passes 1 as the
		// first. In each handler the listeners run before the report.
		NetworkGO.instance.BuyItemResult(0, -1, 0, null);
	}

	public void onLGUPurchaseError(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Failed: "+arg);

		if(PurchaseFailure != null)
			PurchaseFailure();

		NetworkGO.instance.BuyItemResult(0, 1, 0, null);
	}
	
	public void onLGUPurchaseComplete(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Succeed: "+arg);
		
		if(PurchaseSuccessful != null)
			PurchaseSuccessful(arg);
		
		NetworkGO.instance.BuyItemResult(1, 0, 0, null);
	}
	
	public string GetIDFromTier(int tier) {
		Init();
		
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == tier);
		
		if(foundData != null)
			return foundData.itemID.ToString();
		else
			return string.Empty;
	}
	
	public int GetPriceFromTier(int tier) {
		Init();
		
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == tier);
		
		// A tier with no entry yields a price of 1 rather than 0.
		if(foundData != null)
			return foundData.itemPrice;
		else
			return 1;
	}
}
