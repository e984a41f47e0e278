/*
 * Relays the native iOS listener overrides to static events, so subscribers need no instance.
 */
using UnityEngine;

public class DOFRalratiaeiOSListener : RalratiaiOSListener {
	public static event System.Action<string> purchaseComplete;
	public static event System.Action<string, bool> purchaseFailed;
	
	public DOFRalratiaeiOSListener()
	{
		
	}

	// OVERRIDE from RalratiaiOSListener
	public override void OnPurchasesComplete(string strItemID) {
		if(purchaseComplete != null) {
			purchaseComplete(strItemID) ;
		} //if
	}

	// OVERRIDE from RalratiaiOSListener
	public override void OnPurchasesError(string strError) {
		// strError must parse as an integer. Code 2 is passed on with true, and any other code
		// with false.
		if(int.Parse(strError) == 2) {
			if(purchaseFailed != null)
				purchaseFailed(strError, true) ;
		} else {
			if(purchaseFailed != null)
				purchaseFailed(strError, false) ;			
		}
	}

}
