/*
 * IPurchase whose Init marks purchasing unavailable. Purchase only initializes and raises neither
 * event, while tier lookups index parallel lists directly by tier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class DOFPurchaseiOS : MonoBehaviour, IPurchase {
	bool isInited;
	bool isPurchaseAvail;

	public event Action<string> PurchaseSuccessful;
	public event Action PurchaseFailure;
	
	public List<int> tierToItemID;
	public List<int> tierToPrice;
	public List<string> tierToPID;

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
		
		isPurchaseAvail = false;
	}
	
	public void Purchase(int tier) {
		Init();
	}

	public string GetIDFromTier(int tier) {
		Init();
		
		// Tier is used as a list index, so tier 2 needs at least three entries; a shorter list
		// gives an empty ID.
		if(tierToItemID.Count > tier)
			return tierToItemID[tier].ToString();
		else
			return string.Empty;
	}
	
	public int GetPriceFromTier(int tier) {
		Init();
		
		if(tierToPrice.Count > tier)
			return tierToPrice[tier];
		else
			return 1;
	}
}
