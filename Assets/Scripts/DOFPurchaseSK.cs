/*
 * IPurchase for a store where granting runes is separate from the store's own completion. Purchase
 * reports the buy via BuyItemRequest and then opens the store with the paycode and item name.
 * onItemQueryComplete asks the server to add runes, and onItemPurchaseComplete marks the store
 * purchase as done. Store completion notifies the manager with -1 if any rune result has already
 * arrived, and a successful rune result notifies it if the store has already completed. Error code
 * 2003 triggers a refund, retried by a coroutine while the rune result is still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DOFPurchaseSK : MonoBehaviour, IPurchase {
	bool isInited;
	bool isPurchaseAvail;

	public event System.Action<string> PurchaseSuccessful;
	public event System.Action<int> PurchaseRuneAddtionComplete;
	public event System.Action PurchaseFailure;

	/// <summary>
	/// Init replaces any Inspector value with the component found on the scene object named
	/// PurchaseManager. RecentToken and recentBimilBunho are read from it.
	/// </summary>
	public DOFPurchaseManager dofPurchaseManager;
	
	private int recentTier;

	/// <summary>
	/// ProcessPurchase resets these three flags for each purchase. Together they record whether the
	/// store completion and the server rune result have arrived, and how the rune result ended.
	/// </summary>
	private bool isTstorePurchaseCompletedSuccessfully;
	private bool isRecentlyAddRuneResultReceived;
	private bool isRecentlyAddRuneSuccessful;

	/// <summary>
	/// Counts the refund retries that have been scheduled. It resets to 0 with each new purchase.
	/// </summary>
	private int refundTryCount;
	
	public List<DOFTierToPurchaseData> purchaseDataList;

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

		dofPurchaseManager = GameObject.Find("PurchaseManager").GetComponent<DOFPurchaseManager>();
	}
	
	public void Purchase(int tier) {
		Init() ;

		if(!isPurchaseAvail)
			return ;

		recentTier = tier;
		ProcessPurchase();
	}

	private void ProcessPurchase() {
		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			// Clearing the flags before the server report keeps an earlier purchase's results from
			// satisfying the checks in later callbacks.
			isRecentlyAddRuneResultReceived = false;
			isRecentlyAddRuneSuccessful = false;
			isTstorePurchaseCompletedSuccessfully = false;
			refundTryCount = 0;

			if(InterScene.Instance.settings.showLog)
				Debug.Log("Report purchase: "+foundData.itemID+","+foundData.itemPaycode+","+foundData.itemPrice);

			// The item label is "SK_" plus the price.
			NetworkGO.instance.BuyItemRequest(0, 0, 
			                                  "SK_"+foundData.itemPrice.ToString(), 
			                                  foundData.itemPaycode, foundData.itemPrice, 
			                                  "0", 0, 
			                                  new NetworkGO.CloseDele(OnRalratiaRequestReceive));
		}
	}

	private void OnRalratiaRequestReceive() {
		if(NetworkGO.instance.retMessage != null) {
			DOFMessageAD.showAlert("DOF", NetworkGO.instance.retMessage, "OK");
		} else {
			PurchaseTstore();
		}
	}

	private void PurchaseTstore() {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase for TStore");

		DOFTierToPurchaseData foundData = purchaseDataList.Find((DOFTierToPurchaseData n) => n.tier == recentTier);
		
		if(foundData != null) {
			RalratiaADBinding.PopPurchaseTStore(gameObject, foundData.itemPaycode, foundData.itemName);
		}
	}

	public void onError(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase for TStore error: "+arg);

		// Both comma fields are parsed, so fewer than two fields or non-numeric text throws.
		string[] arrResult = arg.Split(',');
		
		int errorCode = System.Convert.ToInt32(arrResult[0]);
		int userError = System.Convert.ToInt32(arrResult[1]);

		// These two code pairs end the handler without raising PurchaseFailure or reporting a
		// result.
		if(errorCode == 2018 && userError == 4 ||
		   errorCode == 2020 && userError == 2) {
			return ;
		}

		// Code 2003 refunds first and then continues into the general failure path below.
		if(errorCode == 2003) {
			Debug.Log("Refund Items");
			RefundRuneAddition();
		}

		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Failed: "+arg);

		if(PurchaseFailure != null)
			PurchaseFailure();

		NetworkGO.instance.BuyItemResult(0, 1, 0, null);
	}

	public void onDlgPurchaseCancel(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Canceled: "+arg);

		if(PurchaseFailure != null)
			PurchaseFailure();

		NetworkGO.instance.BuyItemResult(0, -1, 0, null);
	}

	public void onDlgError(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Failed: "+arg);

		if(PurchaseFailure != null)
			PurchaseFailure();

		NetworkGO.instance.BuyItemResult(0, 1, 0, null);
	}

	public void onItemQueryComplete(string arg) {
		// Rune addition starts here, with the manager's token and an empty receipt, not from
		// onItemPurchaseComplete.
		RequestRuneAddition(dofPurchaseManager.RecentToken, string.Empty);
	}

	public void onItemPurchaseComplete(string arg) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Purchase Succeed: "+arg);

		// A rune result that arrived earlier, whether success or failure, causes the -1
		// notification now. Otherwise OnRuneAdditionSuccess sends it later.
		if(isRecentlyAddRuneResultReceived && PurchaseRuneAddtionComplete != null) {
			PurchaseRuneAddtionComplete(-1);
		}

		isTstorePurchaseCompletedSuccessfully = true;

		// 서버로 보내서 구매 로그 남김
		NetworkGO.instance.BuyItemResult(1, 0, 0, null);
	}

	private void RequestRuneAddition(string token, string receipt) {
		Debug.Log("Purchased. Request rune addition to server");


		RPCPurchaseItem rpcRune = RPCFactory.NewRPC(DOFRPCType.PurchaseItem) as RPCPurchaseItem;
		rpcRune.AddRuneSuccess += OnRuneAdditionSuccess;
		rpcRune.AddRuneFailure += OnRuneAdditionFailed;
		
		rpcRune.AddRune(DOFEncrypt.EncryptPurchaseToken(token, DOFEncrypt.EncryptToString_XOR(dofPurchaseManager.recentBimilBunho, "XOR_KEY_PLACEHOLDER")), receipt);
	}

	private void OnRuneAdditionSuccess(int amount) {
		Debug.Log("Temporal adding rune successful!");

		isRecentlyAddRuneResultReceived = true;
		isRecentlyAddRuneSuccessful = true;

		// This notifies only if the store completion came first; otherwise onItemPurchaseComplete
		// sends the notification.
		if(isTstorePurchaseCompletedSuccessfully && PurchaseRuneAddtionComplete != null) {
			PurchaseRuneAddtionComplete(-1);
		}
	}

	private void OnRuneAdditionFailed() {
		Debug.Log("Temporal adding rune failed!");

		isRecentlyAddRuneResultReceived = true;
		isRecentlyAddRuneSuccessful = false;

		// Failure notifies no listener. Leaving isRecentlyAddRuneSuccessful false makes
		// RefundRuneAddition return early.
		DOFMessageAD.showAlert("DOF", "Purchase successful, Failed to add rune", "Ok");
	}

	private void RefundRuneAddition() {
		// A failed rune addition granted nothing, so there is nothing to refund.
		if(isRecentlyAddRuneResultReceived && !isRecentlyAddRuneSuccessful) {
			return;
		}

		if(!isRecentlyAddRuneResultReceived) {
			// While the rune result is pending, another attempt is scheduled one second later. The
			// post-increment passes 0, 1, 2 on successive attempts, and execution continues to the
			// refund request below.
			StartCoroutine(RefundRuneAddtionAfter(1.0f, refundTryCount++));
		}


		Debug.Log("Purchase Failed. Request Rune refund to server");

		RPCRefundItem rpcRefund = RPCFactory.NewRPC(DOFRPCType.RefundItem) as RPCRefundItem;
		rpcRefund.RefundRuneSuccess += OnRefundRuneSuccess;
		rpcRefund.RefundRuneFailure += OnRefundRuneFailed;
		
		rpcRefund.Refund();
	}

	private void OnRefundRuneSuccess() {
		Debug.Log("Success to refund");
	}

	private void OnRefundRuneFailed() {
		Debug.Log("Failed to refund");
	}

	IEnumerator RefundRuneAddtionAfter(float wait, int time) {
		// A count of 3 or more ends the coroutine without retrying, so a pending result gets at
		// most three delayed retries.
		if(time < 3 ) {
			yield return new WaitForSeconds(wait);
			RefundRuneAddition();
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
		
		if(foundData != null)
			return foundData.itemPrice;
		else
			return 1;
	}
}
