/*
 * IPurchase for a store that is opened directly, without the BuyItemRequest that the LG, SK and KT
 * classes send first. Purchase stores the tier and opens the store with that tier's paycode.
 * onRequestPurchaseCallback parses the result. On success it reports the buy with BuyItemResultGB
 * and raises PurchaseSuccessful with the raw argument as the receipt; otherwise it raises
 * PurchaseFailure.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOFPurchasePlay : MonoBehaviour, IPurchase {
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
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase for Play");

		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			RalratiaADBinding.PopPurchaseGoogleStore(gameObject, foundData.itemPaycode);
		}
	}

	public void onRequestPurchaseCallback(string arg) {
		// Only the first comma-separated field is read. "1,..." succeeds, while "-1,..." or
		// "3,..." both take the failure path. A non-numeric first field makes Convert.ToInt32
		// throw.
		string[] arrResult = arg.Split(',');
		
		int resultCode = System.Convert.ToInt32(arrResult[0]);
		
		if(resultCode == 1) {
			DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);

			// The label is "Play_" plus the price, for example "Play_1100".
			NetworkGO.instance.BuyItemResultGB("Play_"+foundData.itemPrice.ToString(), 
			                                  foundData.itemPaycode, foundData.itemPrice, 
			                                  "0", 0, 
			                                  null);

			if(PurchaseSuccessful != null)
				PurchaseSuccessful(arg);
		} else if (resultCode == -1) {
			if(PurchaseFailure != null)
				PurchaseFailure();
		} else {
			if(PurchaseFailure != null)
				PurchaseFailure();
		}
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
