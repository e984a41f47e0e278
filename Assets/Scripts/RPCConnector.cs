/*
 * Sends one form POST to a named RPC path and retries on failure. StartRPCCall stores the path and
 * form, subscribes the callbacks and starts the first attempt. Each attempt is a coroutine that
 * waits for the WWW request to finish. Success passes the response text to RequestSucceed once; an
 * HTTP error or an exception raises attemptCount and tries again, and past the limit RequestFailed
 * fires once.
 */
using UnityEngine;
using System;
using System.Collections;

public class RPCConnector : MonoBehaviour
{
    /// <summary>
    /// Attempts run while attemptCount is at most this value, so the default 2 allows three
    /// requests, at counts 0, 1 and 2.
    /// </summary>
    public int maximumAttemptCount = 2;

    private int attemptCount;

    private string rpcNameToUse;
    private WWWForm formToUse;

    public event Action<string> RequestSucceed;
    public event Action RequestFailed;

    public void StartRPCCall(string rpcNameToUse, WWWForm formToUse, Action<string> OnSucess, Action OnFailure)
    {
        this.rpcNameToUse = rpcNameToUse;
        this.formToUse = formToUse;
        this.RequestSucceed += OnSucess;
        this.RequestFailed += OnFailure;
        InitRPCCall();
    }

    private void InitRPCCall()
    {
        if (attemptCount > this.maximumAttemptCount)
        {
            if (RequestFailed != null)
            {
                RequestFailed();
                // Clearing the handlers makes each event fire at most once per connector.
                RequestFailed = null;
            }
        }
        else
        {
            StartCoroutine(InitRPCCallCoroutine());
        }
    }

    private IEnumerator InitRPCCallCoroutine()
    {
        // A null form becomes an empty one, because the headers and the Dof field are taken from
        // it.
        if (this.formToUse == null)
        {
            this.formToUse = new WWWForm();
        }

        WWW request = GenerateBaseRequest(this.rpcNameToUse, this.formToUse);
        yield return request;
		
        // An exception thrown by a success handler is also caught here and leads to a retry.
        try
        {
            if (request.error == null && request.isDone)
            {
                if (RequestSucceed != null)
                {
                    RequestSucceed(request.text);
                    RequestSucceed = null;
                }                
            }
            else
            {
				if(InterScene.Instance.settings.showLog)
				UnityEngine.Debug.Log(request.error);
                Retry();
            }
        }
        catch(Exception e)
        {
			if(InterScene.Instance.settings.showLog)
            	UnityEngine.Debug.Log(e);
            Retry();
        }        
    }

    private void Retry()
    {
		if(InterScene.Instance.settings.showLog)
        	UnityEngine.Debug.Log("Attempt Count: " + attemptCount);
        attemptCount++;
        InitRPCCall();
    }

    private RPCResponse RPCResponseFromStringResponse(string response)
    {
        return (RPCResponse)JsonFx.Json.JsonReader.Deserialize(response, typeof(RPCResponse));
    }

    /// <summary>
    /// Header values come from the cached session data. The base URL is the test or stage URL by
    /// ServerType, and the real URL otherwise.
    /// </summary>
    private WWW GenerateBaseRequest(string path, WWWForm postForm)
    {
        if (attemptCount == 0)
            postForm.AddField("Dof", 1);

        Hashtable headers = postForm.headers;
        headers["Content-type"] = "application/x-www-form-urlencoded";
        headers["Dof-deviceid"] = InterScene.Instance.headerInformationCache.deviceID;
        headers["Dof-usertoken"] = InterScene.Instance.headerInformationCache.userToken;
        headers["Dof-version"] = InterScene.Instance.headerInformationCache.version;
        headers["Dof-protocol"] = InterScene.Instance.headerInformationCache.protocol;
        headers["Dof-platform"] = InterScene.Instance.headerInformationCache.platform;
        headers["Dof-localization"] = InterScene.Instance.headerInformationCache.localization;
		headers["Dof-premium"] = InterScene.Instance.settings.IsPremium;
		headers["Dof-phone"] = RalratiaADBinding.getPhoneNumber();
        
		if(InterScene.Instance.settings.ServerType == ServerType.Test)
			return new WWW(InterScene.Instance.settings.TestBaseUrl + path, postForm.data, headers);
		
		if(InterScene.Instance.settings.ServerType == ServerType.Stage)
			return new WWW(InterScene.Instance.settings.StageBaseUrl + path, postForm.data, headers);
		
		return new WWW(InterScene.Instance.settings.RealBaseUrl + path, postForm.data, headers);
    }

    private string EscapeString(string input)
    {
        return WWW.EscapeURL(input);
    }

    private string UnEscapeString(string input)
    {
        return WWW.UnEscapeURL(input);
    }
}
