/*
 * Requests pending gifts through the ad binding and credits them to the user's wallet by RPC.
 * isChecking blocks overlapping requests from checkGift's call until onGetGiftFailed or the wallet
 * RPC's success or failure callback clears it.
 */
using UnityEngine;

public class CPIManager : MonoBehaviour 
{
	
	public CPIManager() {}

	static CPIManager instance = null;
	
	public static CPIManager Instance
	{
		get
		{
			// Only finds an existing CPIManager on an object of that name; it returns null rather
			// than creating one.
			if (instance == null)
			{
				GameObject go = GameObject.Find ("CPIManager");
				if (go != null)
				{
					CPIManager cpiManagerTest = go.GetComponent<CPIManager>();
					if (cpiManagerTest != null)
					{
						instance = cpiManagerTest;
					}
				}
			}
			
			return instance;
		}
		
	}
	
	bool isChecking = false;
	
	public void checkGift()
	{
		if (isChecking)
		{
			return;
		}
		
		isChecking = true;
		
		RalratiaADBinding.requestRalratiaGift(gameObject);
	}

	// EVENT: onGetGiftFailed
	public void onGetGiftFailed(string arg)
	{
		Debug.Log(string.Format("[UNITY] OnGetGiftFailed - arg : {0}", arg));
		
		isChecking = false;
	}
	
	// EVENT: onGetGift
	int recentRuneAdd = 0;
	int recentGoldAdd = 0;
	
	public void onGetGift(string arg)
	{		
		Debug.Log(string.Format("[UNITY] onGetGift - arg : {0}", arg));

		// The reply is pipe-separated key=value pairs summed by key; for example,
		// VC1=5|VC2=100|VC1=2 adds 7 runes and 100 gold.
		string[] guvilGift = arg.Split('|');		

		recentGoldAdd = 0;
		recentRuneAdd = 0;
		
		try
		{
			foreach (string f in guvilGift)
			{
				string[] tmp = f.Split('=');
				
				if (tmp[0] == "VC1")
				{
					recentRuneAdd += int.Parse (tmp[1]);
				}
				else if (tmp[0] == "VC2")
				{
					recentGoldAdd += int.Parse (tmp[1]);	
				}
			}
		}
		catch (System.Exception e)
		{
			// A malformed pair stops the loop, but the amounts parsed before it are still granted
			// below.
			Debug.Log (e);
		}
		
		AddGift (recentRuneAdd, recentGoldAdd);
	}	
	
	void AddGift (int rune, int gold)
	{
		RPCPutUserWallet cpiGiftAdd = RPCFactory.NewRPC(DOFRPCType.PutUserWallet) as RPCPutUserWallet;
		cpiGiftAdd.AddGiftSuccess +=this.OnAddGiftSuccess;
		cpiGiftAdd.AddGiftFailure +=this.OnAddGiftFailure;
		
		cpiGiftAdd.AddGift(rune, gold);
	}
	
	void OnAddGiftSuccess (int addedRune, int addedGold)
	{
		if (addedRune != 0)
		{	
			DOFMessageAD.showAlert("DOF", "Free " + addedRune + "Runes!", "OK");
		}
		
		if (addedGold != 0)
		{
			DOFMessageAD.showAlert ("DOF", "Free " + addedGold + "Golds!", "OK");
		}
		
		isChecking = false;
	}
	
	void OnAddGiftFailure ()
	{
		isChecking = false;
	}
}
