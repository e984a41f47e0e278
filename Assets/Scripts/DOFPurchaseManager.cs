/*
 * Coordinates purchases. Start picks one IPurchase component for the configured platform and
 * premium flag and subscribes to its events. TryPurchase hands a tier to that component, with
 * isPurchasing blocking overlapping attempts, and the result callbacks clear the flag. When a
 * strategy reports a receipt, OnPurchaseSuccess asks the server to add runes via RPCPurchaseItem.
 * The SK strategy does that step itself and raises PurchaseRuneAddtionComplete, which lands in the
 * same OnRuneAdditionSuccess. The progress dialog is shown and hidden together with isPurchasing.
 */
using UnityEngine;

public class DOFPurchaseManager : MonoBehaviour {
	[SerializeField]
	private DOFRalratiaLog ralratiaLog;

	private RPCPurchaseItem rpcPurchaseItem;
	private IPurchase purchase;

	private bool isPurchasing;

	private string recentToken;
	private int recentTier;

	public string recentBimilBunho;

	private static DOFPurchaseManager instance = null;
	/// <summary>
	/// When Awake has not set instance yet, this searches the scene for an object named
	/// DOFPurchaseManager. It returns null if none is found.
	/// </summary>
	public static DOFPurchaseManager Instance {
		get {
			if(instance == null) {
				GameObject managerObject = GameObject.Find("DOFPurchaseManager");
				
				if(managerObject != null) {
						DOFPurchaseManager manager = managerObject.GetComponent<DOFPurchaseManager>();

						if(managerObject != null)
						instance = manager;
				}
			}

			return instance;
		}
	}

	public string RecentToken {
		get {
			return recentToken;
		}
	}

	void Awake() {
		instance = this;
	}
	
	void Start() {
		
		// If this object has no DOFRalratiaLog, the serialized reference is replaced by null.
		ralratiaLog = GetComponent<DOFRalratiaLog>();

		// Only one case runs. purchase stays null for a platform without a case or when the named
		// object is missing, and TryPurchase then only logs.
		switch(InterScene.Instance.settings.Platform) {
		case Platform.iOS:
			// The iOS branch takes the component from this object instead of a named scene object.
			// It subscribes without a null check.
			purchase = GetComponent<DOFPurchaseiOS>();
			
			purchase.PurchaseSuccessful += OnPurchaseSuccess;
			purchase.PurchaseFailure += OnPurchaseFailure;

			break;
		case Platform.SK:
			if(InterScene.Instance.settings.IsPremium) {
				GameObject go = GameObject.Find("DOFPurchaseSKPlus");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for SK premium");;
					
					purchase = go.GetComponent<DOFPurchaseSK>();
				}
			} else {
				GameObject go = GameObject.Find("DOFPurchaseSKFree");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for SK free");;
					
					purchase = go.GetComponent<DOFPurchaseSK>();
				}
			}
			
			
			if(purchase != null) {
				(purchase as DOFPurchaseSK).PurchaseRuneAddtionComplete += OnRuneAdditionSuccess;
				purchase.PurchaseFailure += OnPurchaseFailure;
			}
			break;
		case Platform.LG:
			if(InterScene.Instance.settings.IsPremium) {
				GameObject go = GameObject.Find("DOFPurchaseLGPlus");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for LG plus");;
					
					purchase = go.GetComponent<DOFPurchaseLG>();
				}
			} else {
				GameObject go = GameObject.Find("DOFPurchaseLGFree");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for LG free");;
					
					purchase = go.GetComponent<DOFPurchaseLG>();
				}
			}
			
			if(purchase != null) {
				purchase.PurchaseSuccessful += OnPurchaseSuccess;
				purchase.PurchaseFailure += OnPurchaseFailure;
			}
			break;
		case Platform.KT:
			if(InterScene.Instance.settings.IsPremium) {
				GameObject go = GameObject.Find("DOFPurchaseKTPlus");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for KT plus");;
					
					purchase = go.GetComponent<DOFPurchaseKT>();
				}
			} else {
				GameObject go = GameObject.Find("DOFPurchaseKTFree");
				if(go != null) {
					if(InterScene.Instance.settings.showLog)
						Debug.Log("Purchase for KT free");;
					
					purchase = go.GetComponent<DOFPurchaseKT>();
				}
			}
			
			if(purchase != null) {
				purchase.PurchaseSuccessful += OnPurchaseSuccess;
				purchase.PurchaseFailure += OnPurchaseFailure;
			}
			break;
		case Platform.GP:
			GameObject managerObject = GameObject.Find("DOFPurchaseGP");
			if(managerObject != null) {
				if(InterScene.Instance.settings.showLog)
					Debug.Log("Purchase for GP");;
				
				purchase = managerObject.GetComponent<DOFPurchasePlay>();
			}
			
			if(purchase != null) {
				purchase.PurchaseSuccessful += OnPurchaseSuccess;
				purchase.PurchaseFailure += OnPurchaseFailure;
			}
			break;
		}
	}

	public void TryPurchase(string token, int tier) {
		if(InterScene.Instance.settings.showLog)
			Debug.Log("Try Purchase with tier:"+tier);

		// While a purchase is in progress the call returns silently, and the token and tier of the
		// first call are kept.
		if(isPurchasing)
			return ;

		// The flag is set before the strategy runs, so a callback raised synchronously inside
		// Purchase still finds it set and clears it.
		SetNowPurchasing();

		recentToken = token;
		recentTier = tier;

		if(InterScene.Instance.settings.showLog)
			Debug.Log("Now not puchasing is not going on. Proceed to purchase");

		if(purchase != null) {
			purchase.Purchase(tier);
		} else {
			if(InterScene.Instance.settings.showLog)
				Debug.Log("No purchase strategy for current platform and premium setting");
		}
		
	}

	private void OnPurchaseSuccess(string receipt) {
		// The receipt is forwarded unchanged. For the Play strategy it is the whole plugin
		// callback string.
		RequestRuneAddition(recentToken, receipt);
	}

	private void OnPurchaseFailure() {
		Debug.Log("Failed to purchase");

		SetNowNotPurchasing();
	}

	private void RequestRuneAddition(string token, string receipt) {
		Debug.Log("Purchased. Request rune addition to server");

		// The RPC is held in a field, so each purchase replaces the previous reference.
		rpcPurchaseItem = RPCFactory.NewRPC(DOFRPCType.PurchaseItem) as RPCPurchaseItem;
		rpcPurchaseItem.AddRuneSuccess += OnRuneAdditionSuccess;
		rpcPurchaseItem.AddRuneFailure += OnRuneAdditionFailure;

		// recentBimilBunho is public and is read here, at send time, not when TryPurchase ran.
		rpcPurchaseItem.AddRune(DOFEncrypt.EncryptPurchaseToken(token, DOFEncrypt.EncryptToString_XOR(recentBimilBunho, "XOR_KEY_PLACEHOLDER")), receipt);


	}

	private void OnRuneAdditionSuccess(int amount) {

		WebviewManager.Instance.CloseWebview(false, false);
		// The store view is reopened with the amount even when it is -1.
		WebviewManager.Instance.OpenStoreRune(amount);

		SetNowNotPurchasing();

		// The SK path always sends -1, so it skips this alert. Any other amount is formatted into
		// the localized system text.
		if(amount != -1)
			DOFMessageAD.showAlert("DOF",
			                       string.Format(InterScene.Instance.LocalizedText.SystemTextWithIndex(19), amount)
									, "OK");
	}

	private void OnRuneAdditionFailure() {
		Debug.Log("Server Denied to add rune.");
		
		SetNowNotPurchasing();
	}

	void SetNowPurchasing() {
		DOFMessageAD.showProgressDialog("DOF", "LOADING");

		isPurchasing = true;
	}

	void SetNowNotPurchasing() {
		DOFMessageAD.hideProgressDialog();
		isPurchasing = false;
	}
}
