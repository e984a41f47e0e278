/*
 * Fetches user and card data for a duel. It posts the opponent type and token to
 * retrieveUserAndCardData and, on success, raises DataRetrieveFinished with the contents
 * deserialized as WebUserAndCardData. A failed result code goes to ProcessDisconnection.
 */
using UnityEngine;
using System;

public class RPCDuelData : RPCTemplate
{
    public event Action<WebUserAndCardData> DataRetrieveFinished;

    /// <summary>
    /// The caller's own identity travels in the Dof-usertoken header that RPCConnector adds to
    /// every request.
    /// </summary>
    public void RetrieveDataFromServer(string userToken, string opponentUserToken, int opponentType)
    {
        WWWForm postForm = new WWWForm();
        postForm.AddField("opponentType", opponentType);
        postForm.AddField("opponentToken", opponentUserToken);
        StartRPCCall("retrieveUserAndCardData", postForm);
    }

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (DataRetrieveFinished != null)
        {
            DataRetrieveFinished((WebUserAndCardData)JsonFx.Json.JsonReader.Deserialize(
                response.ContentsJson(),
                typeof(WebUserAndCardData)));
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
