/*
 * Sends a purchase receipt and token to the server's purchaseRune call and reports the outcome
 * through events. On success the reply is deserialized as WebPurchaseData, and only its
 * runeAddition count reaches AddRuneSuccess.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class RPCPurchaseItem : RPCTemplate
{
	public event System.Action<int> AddRuneSuccess;
	public event System.Action AddRuneFailure;

    public void AddRune(string token, string receipt)
    {
        WWWForm form = new WWWForm();
        form.AddField("receipt", receipt);
        form.AddField("purchaseToken", token);
        this.StartRPCCall("purchaseRune", form); 
    }
	
    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (AddRuneSuccess != null) AddRuneSuccess(JsonReader.Deserialize<WebPurchaseData>(response.ContentsJson()).runeAddition);
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (InterScene.Instance.settings.showLog) Debug.Log("Failed to parse response's contents");
        // Every failure raises AddRuneFailure before ProcessDisconnection, whatever the result
        // code.
        if (AddRuneFailure != null) AddRuneFailure();
        ProcessDisconnection();
        base.OnRPCFailed(response);
    }
}
