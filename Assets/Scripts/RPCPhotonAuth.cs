/*
 * Asks the server whether the player may start a match through the checkPlayable call and passes
 * the outcome to subscribers. RetrievePhotonInfo sends the request. The success hook deserializes
 * the contents into WebPhotonData for PhotonArrived, while the failure hook branches on the result
 * code.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class RPCPhotonAuth : RPCTemplate
{
	public event System.Action<WebPhotonData> PhotonArrived;
	public event System.Action<string> PhotonFailure;

    public void RetrievePhotonInfo(bool isSingle)
    {
        WWWForm form = new WWWForm();
        // The flag is sent as the integer 1 for single and 0 otherwise.
        if (isSingle) form.AddField("isSingle", 1);
        else form.AddField("isSingle", 0);
        StartRPCCall("checkPlayable", form);
    }


    protected override void OnRPCSuccess(RPCResponse response)
    {
        // The contents are parsed only when PhotonArrived has subscribers.
        if (PhotonArrived != null) PhotonArrived(JsonReader.Deserialize<WebPhotonData>(response.ContentsJson()));
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        // Codes 5 and 4 only show an alert, codes 3 and 20 hand the error to PhotonFailure, and
        // any other code logs and calls ProcessDisconnection.
        if (response.result == 5)
        {
            DOFMessageAD.showAlert("Warning", "Tutorial is not finished", "Accept");
        }
        else if (response.result == 4)
        {
            DOFMessageAD.showAlert("Warning", "Please Update to New Version", "Accept");
        }
        else if (response.result == 3)
        {
            if (PhotonFailure != null) PhotonFailure(response.error);
        }
        else if (response.result == 20)
        {
            if (PhotonFailure != null) PhotonFailure(response.error);
        }
        else
        {
            if (InterScene.Instance.settings.showLog) Debug.Log("Failed to parse response's contents");
            ProcessDisconnection();
        }

        // The base hook runs after every branch, including the alert-only ones.
        base.OnRPCFailed(response);
    }
}
