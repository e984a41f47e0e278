/*
 * Defines the serializable tier record that the store strategies search, plus the IPurchase
 * strategy chosen for Platform.KT. Purchase records the tier and reports the buy through
 * BuyItemRequest. It opens the store only when the server reply has no retMessage. OnKTError and
 * OnKTResultPurchase then report the outcome with BuyItemResult and raise the matching event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable, so lists of it can be edited and saved in the Inspector. Lookups use List.Find, so
/// duplicate tiers resolve to the first matching entry.
/// </summary>
[Serializable]
public class DOFTierToPurchaseData
{
	public int tier;
	public string itemID;
	public string itemName;
	public string itemPaycode;
	/// <summary>
	/// The price is used both in the server label and as the reported price. GetPriceFromTier
	/// returns 1 only when no entry matches.
	/// </summary>
	public int itemPrice;
}

public class DOFPurchaseKT : MonoBehaviour, IPurchase {
	bool isInited;
	bool isPurchaseAvail;

	public event Action<string> PurchaseSuccessful;
	public event Action PurchaseFailure;
	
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
		// A tier with no entry means no report, no store and no event.
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);

		if(foundData != null) {
			if(InterScene.Instance.settings.showLog)
				Debug.Log("Report purchase: "+foundData.itemID+","+foundData.itemPaycode+","+foundData.itemPrice);

			// The label is "KT_" plus the price, for example "KT_5500".
			NetworkGO.instance.BuyItemRequest(0, 0, 
			                                  "KT_"+foundData.itemPrice.ToString(), 
			                                  foundData.itemPaycode, foundData.itemPrice, 
			                                  "0", 0, 
			                                  new NetworkGO.CloseDele(OnRalratiaRequestReceive));
		}
	}
	
	private void OnRalratiaRequestReceive() {
		if(NetworkGO.instance.retMessage != null) {
			DOFMessageAD.showAlert("DOF", NetworkGO.instance.retMessage, "OK");
		} else {
			PurchaseKT();
		}
	}

	private void PurchaseKT() {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase for KT");

		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			RalratiaADBinding.PopPurchaseKTStore(gameObject, foundData.itemPaycode);
		}
	}

	public void OnKTError(string arg) {
		string[] arrResult = arg.Split(',');
		
		string resultMsg = arrResult[0];
		
		// Only the first comma field is compared. "I001" or "I002" report -1, as a cancel does,
		// and anything else reports 1. Here the server report comes before PurchaseFailure.
		if(resultMsg == "I001" || resultMsg == "I002") {
			if(InterScene.Instance.settings.showLog)
				Debug.Log("Purchase Cancled: "+arg);			

			NetworkGO.instance.BuyItemResult(0, -1, 0, null);
		} else {
			if(InterScene.Instance.settings.showLog)
				Debug.Log("Purchase Failed: "+arg);

			NetworkGO.instance.BuyItemResult(0, 1, 0, null);
		}
		
		if(PurchaseFailure != null)
			PurchaseFailure();
	}

	public void OnKTResultPurchase(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Succeed: "+arg);
		
		// The whole callback argument becomes the receipt that DOFPurchaseManager forwards to the
		// rune-addition RPC.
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
		
		// A tier with no entry yields a price of 1.
		if(foundData != null)
			return foundData.itemPrice;
		else
			return 1;
	}
}
