/*
 * Receives iOS purchase callbacks as strings and logs completed item ids; the handlers are virtual
 * so a subclass can add behaviour.
 */
using UnityEngine;

public class RalratiaiOSListener : MonoBehaviour
{
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
	}

	/******************************************************/
	// Ralratia IAP Callback

	public virtual void OnPurchasesComplete( string strItemID )
	{
		UnityEngine.Debug.Log ("[Unity3D] Devon - Call OnPurchasesComplete() strItemID="+strItemID);
	}
		
	public virtual void OnPurchasesError( string strError )
	{
		// int.Parse throws on non-numeric or out-of-range text.
		if( int.Parse(strError) == 2 )
		{
		}
	}			
}
