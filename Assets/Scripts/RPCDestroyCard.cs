/*
 * Posts a card id and power to destroyCard. Success raises SendDestroyCardFinished with no data,
 * and any failed result code returns to the main scene.
 */
using UnityEngine;
using System;

public class RPCDestroyCard : RPCTemplate
{
    public event Action SendDestroyCardFinished;

    public void SetDestroyCard(string cardID, int cardPower)
    {
        WWWForm postForm = new WWWForm();
        postForm.AddField("id", cardID);
        postForm.AddField("power", cardPower);
        StartRPCCall("destroyCard", postForm);
    }

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (SendDestroyCardFinished != null)
        {
            SendDestroyCardFinished();
        }
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
		if(InterScene.Instance.settings.showLog)
        	UnityEngine.Debug.Log("Failed to parse response's contents");
        ProcessDisconnection();
        
        base.OnRPCFailed(response);
    }
}
