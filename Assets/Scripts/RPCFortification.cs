/*
 * Posts a fortification id as sid to getUpgradeInfo and raises FortifiedCardReceived with the
 * contents deserialized as WebFortificationData; a failed result code returns to the main scene.
 */
using UnityEngine;
using System;

public class RPCFortification : RPCTemplate
{
    public event Action<WebFortificationData> FortifiedCardReceived;

    public void RetrieveFortifyingCard(string fortificationID)
    {
        WWWForm postForm = new WWWForm();
        postForm.AddField("sid", fortificationID);
        StartRPCCall("getUpgradeInfo", postForm);
    }

    protected override void OnRPCSuccess(RPCResponse response)
    {
        // The contents are deserialized only when a handler is subscribed, and a parse exception
        // here still reaches the catch in RPCTemplate.
        if (FortifiedCardReceived != null)
        {
            FortifiedCardReceived((WebFortificationData)JsonFx.Json.JsonReader.Deserialize(
                response.ContentsJson(),
                typeof(WebFortificationData)));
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
