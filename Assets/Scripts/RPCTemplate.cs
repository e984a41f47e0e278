/*
 * Base for one-shot RPC components. StartRPCCall adds an RPCConnector to the same GameObject, and
 * the connector's success text reaches ProcessRPCData. That method parses the envelope, dispatches
 * to OnRPCSuccess or OnRPCFailed, then destroys the GameObject together with the connector.
 * Exhausted retries go to ProcessDisconnection, which by default returns to the main scene.
 */
using UnityEngine;
using System;

public class RPCTemplate : MonoBehaviour
{
    protected void StartRPCCall(string rpcName)
    {
        StartRPCCall(rpcName, null);
    }

    protected void StartRPCCall(string rpcName, WWWForm formToUse)
    {
        RPCConnector rpcManager = GenerateNewRPCConnector();
        rpcManager.StartRPCCall(
            rpcName,
            formToUse,
            ProcessRPCData,
            ProcessDisconnection);
    }

    private void ProcessRPCData(string data)
    {
		if(InterScene.Instance.settings.showLog)
        	UnityEngine.Debug.Log(data);
        // A parse error, or an exception from a subclass hook, is treated as a disconnection; the
        // object is destroyed either way.
        try
        {
            RPCResponse response = (RPCResponse)JsonFx.Json.JsonReader.Deserialize(data, typeof(RPCResponse));
            if (response.IsResponseSuccessful())
            {
                OnRPCSuccess(response);
            }
            else
            {
                OnRPCFailed(response);
            }
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log(name + ": Exception during RPC call: " + e);
            ProcessDisconnection();
        }

        DestroyThisObject();
    }

    private RPCConnector GenerateNewRPCConnector()
    {
        return gameObject.AddComponent<RPCConnector>();
    }

    private void DestroyThisObject()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Subclasses call this on failed results, so an override changes parse failures, failed
    /// results and exhausted retries together.
    /// </summary>
    protected virtual void ProcessDisconnection()
    {
        SceneLoader.Instance.MoveToMainCheckingCurrenltyMainScene(false, false);
    }

    protected virtual void OnRPCSuccess(RPCResponse response)
    {
    }

    protected virtual void OnRPCFailed(RPCResponse response)
    {
    }
}
