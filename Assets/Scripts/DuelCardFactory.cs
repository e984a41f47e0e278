/*
 * Builds duel card objects from web card data by instantiating the monster or tactics prefab from
 * Resources and attaching the data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DuelCardFactory
{
	public static List<DuelCard> MakeCardList(List<WebCardData> webCardDataList)
	{
		List<DuelCard> tmpList = new List<DuelCard>();
		// Each card's identification is its index in the input list; for example, the third card
		// gets 2.
		foreach(IndexedPair<int, WebCardData> f in webCardDataList.Select((n, i) => {return new IndexedPair<int, WebCardData> (i, n); }))
		{
			DuelCard tmpCard = MakeCard(f.Value);
			tmpList.Add(tmpCard);
			tmpCard.identification = f.Index;
		}
		
		return tmpList;
	}
	
	public static DuelCard MakeCard (WebCardData webCardData)
	{
		if (webCardData == null)
		{
			return null; 
		}
		
		DuelCard tmpCard = null;
		// The monster check comes first, so data that matches both kinds becomes a monster card.
		if (webCardData.IsMonsterCard())
		{
			 tmpCard = ((GameObject) UnityEngine.Object.Instantiate (Resources.Load("DuelCardMonsterBase"))).GetComponent<DuelCardMonster>();
		}
		else if (webCardData.IsTacticsCard())
		{
			 tmpCard = ((GameObject) UnityEngine.Object.Instantiate (Resources.Load("DuelCardTacticsBase"))).GetComponent<DuelCardTactics>();
		}
		
		tmpCard.CardData = webCardData;
		
		return tmpCard;
	}
}
