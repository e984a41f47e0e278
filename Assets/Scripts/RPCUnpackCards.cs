/*
 * Requests the card list for an unpacked package through the checkUnpackCards RPC and hands the
 * deserialized WebPackageData to UnpackedCardsListRecieved listeners.
 */
using UnityEngine;
using System;
using JsonFx.Json;

/// <summary>
/// Packcard 획득 RPC
/// </summary>
public class RPCUnpackCards : RPCTemplate
{
    public event Action<WebPackageData> UnpackedCardsListRecieved;

    /// <summary>
    /// 언팩된 카드 리스트를 요청
    /// </summary>
    /// <param name="packageID"></param>
    public void RetrieveUnpackedCardsList(string packageID)
    {
        WWWForm form = new WWWForm();
        form.AddField("packageId", packageID);
        StartRPCCall("checkUnpackCards", form);
    }
    #region override

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (UnpackedCardsListRecieved != null)
        {
            // The contents are deserialized only when someone is subscribed, and the base success
            // handling runs after the listeners.
            UnpackedCardsListRecieved(JsonReader.Deserialize<WebPackageData>(response.ContentsJson()));
        }

        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (InterScene.Instance.settings.showLog)
        {
            Debug.Log("Failed to parse response's contents");
        }
        // A failure logs only when showLog is set, then goes through ProcessDisconnection before
        // the base failure handling.
        ProcessDisconnection();

        base.OnRPCFailed(response);
    }

    #endregion
}
