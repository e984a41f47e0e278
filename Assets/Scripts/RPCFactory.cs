/*
 * Creates RPC objects: each DOFRPCType gets a new GameObject carrying the matching RPCTemplate
 * subclass. The object is kept across scene loads, so a call started in one scene can finish in
 * another, and RPCTemplate destroys it after the response. A type without a case returns null and
 * creates nothing.
 */
using UnityEngine;

public class RPCFactory : MonoBehaviour
{    
    /// <summary>
    /// Nothing is sent until the caller subscribes to the returned component's events and invokes
    /// its request method; the GameObject names are only labels.
    /// </summary>
    public static RPCTemplate NewRPC(DOFRPCType typeToMake)
    {
        RPCTemplate newRPC = null;
        
        switch (typeToMake)
        {
			case DOFRPCType.Auth:
				newRPC = new GameObject("RPCAuthObject").AddComponent<RPCAuth>();
			break;
		
			case DOFRPCType.DestoryCard:
				newRPC = new GameObject("RPCDestroyCardObject").AddComponent<RPCDestroyCard>();
			break;
		
			case DOFRPCType.Fortification:
				newRPC = new GameObject("RPCFortificationObject").AddComponent<RPCFortification>();
			break;
		
			case DOFRPCType.PhotonAuth:
				newRPC = new GameObject("RPCPhotonAuthObject").AddComponent<RPCPhotonAuth>();
			break;
		
			case DOFRPCType.PurchaseItem:
				newRPC = new GameObject("RPCPurchaseItemObject").AddComponent<RPCPurchaseItem>();
			break;
		
			case DOFRPCType.UnpackedCards:
				newRPC = new GameObject("RPCUnpackCardsObject").AddComponent<RPCUnpackCards>();
			break;
		
			case DOFRPCType.DuelData:
				newRPC = new GameObject("RPCDuelDataObject").AddComponent<RPCDuelData>();
			break;
			
			case DOFRPCType.UserInfo:
				newRPC = new GameObject("RPCUserInfoObject").AddComponent<RPCUserInfo>();
			break;
			
			case DOFRPCType.ReportAndReceiveReward:
				newRPC = new GameObject("RPCReportAndReceiveRewardObject").AddComponent<RPCReportAndReceiveReward>();
			break;
			
			case DOFRPCType.WebviewProxy:
				newRPC = new GameObject("RPCWebviewProxy").AddComponent<RPCWebviewProxy>();
			break;
			
			case DOFRPCType.PutUserWallet:
				newRPC = new GameObject("RPCPutUserWallet").AddComponent<RPCPutUserWallet>();
			break;
			
			case DOFRPCType.RefundItem:
				newRPC = new GameObject("RPCRefundItem").AddComponent<RPCRefundItem>();
			break;
        }
        
        if (newRPC != null)
            DontDestroyOnLoad(newRPC.gameObject);

        return newRPC;
    }
}
