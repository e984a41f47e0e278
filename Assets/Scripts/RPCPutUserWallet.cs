/*
 * Sends rune and gold amounts to the putuserwallet call and reports the outcome through events. On
 * success the rune and gold fields of the parsed reply go to AddGiftSuccess. Any failure raises
 * AddGiftFailure and then calls ProcessDisconnection.
 */
using System;
using UnityEngine;
using JsonFx.Json;

// to temporarilry add rune / gold

public class RPCPutUserWallet : RPCTemplate
{
	public event System.Action<int, int> AddGiftSuccess;
	public event System.Action AddGiftFailure;

    public void AddGift(int rune, int gold)
    {
        WWWForm form = new WWWForm();
        form.AddField("rune", rune);
        form.AddField("gold", gold);
        this.StartRPCCall("putuserwallet", form); 
    }
	
    protected override void OnRPCSuccess(RPCResponse response)
    {
        // The arguments come from the reply's fields, not from the amounts passed to AddGift.
        if (AddGiftSuccess != null) AddGiftSuccess(JsonReader.Deserialize<WebPutUserWalletData>(response.ContentsJson()).rune, JsonReader.Deserialize<WebPutUserWalletData>(response.ContentsJson()).gold);
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (InterScene.Instance.settings.showLog) Debug.Log("Failed to parse response's contents");
        if (AddGiftFailure != null) AddGiftFailure();
        ProcessDisconnection();
        base.OnRPCFailed(response);
    }
}
