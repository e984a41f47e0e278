/*
 * Asks the server to cancel the last purchase through cancelLastPurchase, sending an empty form.
 * The reply contents are never read: success just raises RefundRuneSuccess, and any failure raises
 * RefundRuneFailure before ProcessDisconnection.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class RPCRefundItem : RPCTemplate
{
	public event System.Action RefundRuneSuccess;
	public event System.Action RefundRuneFailure;

    public void Refund()
    {
        WWWForm form = new WWWForm();
        this.StartRPCCall("cancelLastPurchase", form); 
    }
	
    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (RefundRuneSuccess != null) RefundRuneSuccess();
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (InterScene.Instance.settings.showLog) Debug.Log("Failed to parse response's contents");
        if (RefundRuneFailure != null) RefundRuneFailure();
        ProcessDisconnection();
        base.OnRPCFailed(response);
    }
}
