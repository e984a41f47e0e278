/*
 * Requests auth data from the auth RPC with no form fields and raises AuthArrived with the
 * contents deserialized as WebAuthData.
 */
using UnityEngine;
using System;

public class RPCAuth : RPCTemplate
{
    public event Action<WebAuthData> AuthArrived;
    public event Action AuthFailure;

    public void RetrieveAuthInfo()
    {
        StartRPCCall("auth");
    }

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (AuthArrived != null)
        {
            AuthArrived((WebAuthData)JsonFx.Json.JsonReader.Deserialize(response.ContentsJson(), typeof(WebAuthData)));
        }
        base.OnRPCSuccess(response);
    }

	protected override void OnRPCFailed(RPCResponse response)
	{
		// Result 10 or 11 raises AuthFailure, and result 4 shows a localized alert without
		// disconnecting. Any other code returns to the main scene.
		if(response.result==10 || response.result==11)
		{
			if(AuthFailure != null) {
            	AuthFailure();
			}
		}
		else if(response.result==4)
		{
			DOFMessageAD.showAlert("DOF", InterScene.Instance.LocalizedText.SystemTextWithIndex(21), InterScene.Instance.LocalizedText.SystemTextWithIndex(20));
		}
		else
		{
			if(InterScene.Instance.settings.showLog)
				UnityEngine.Debug.Log("Failed to parse response's contents");
			ProcessDisconnection();
		}
		
		base.OnRPCFailed(response);
	}
}
