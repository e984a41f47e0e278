/*
 * Requests the profile through the getUserInfo RPC, raising UserInfoArrived with the parsed
 * WebUserData on success and UserInfoFailed when a failure reaches ProcessDisconnection.
 */
using UnityEngine;
using System;
using JsonFx.Json;

/// <summary>
/// Profile RPC
/// </summary>
public class RPCUserInfo : RPCTemplate {
    public event Action<WebUserData> UserInfoArrived;
    public event Action UserInfoFailed;

    /// <summary>
    /// profile 요청
    /// </summary>
	public void RetrieveUserInfo(bool isExtra)
    {
        WWWForm form = new WWWForm();

        // The isExtra field is always sent, as 1 or 0.
        if (isExtra)
        {
            form.AddField("isExtra", 1);
        }
        else
        {
            form.AddField("isExtra", 0);
        }

        Debug.Log(isExtra);
        StartRPCCall("getUserInfo", form);
    }

    #region override
    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (UserInfoArrived != null)
        {
            UserInfoArrived(JsonReader.Deserialize<WebUserData>(response.ContentsJson()));
        }

        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
		// A FAIL_REQUIRE_UPDATE result shows an update alert instead of disconnecting, so
		// UserInfoFailed is not raised in that case.
		if (response.result == Result.FAIL_REQUIRE_UPDATE) {
			DOFMessageAD.showAlert("Warning", "Please Update to New Version", "Accept");
		} else {
			if (InterScene.Instance.settings.showLog) {
				Debug.Log("Failed to parse response's contents");
			}
			ProcessDisconnection();
		}

        base.OnRPCFailed(response);
    }

    /// <summary>
    /// UserInfoFailed is raised before the base disconnection handling, so listeners see the
    /// failure first.
    /// </summary>
    protected override void ProcessDisconnection()
    {
        if (UserInfoFailed != null)
        {
            UserInfoFailed();
        }
      
        base.ProcessDisconnection();
    }
    #endregion
}
