/*
 * Reports a finished duel to the server through reportWinLose and forwards the reward reply.
 * SetWinLose sends the outcome as a numeric result together with the battle token held by the duel
 * manager. The success hook deserializes WebRewardData for SendGameResultFinished. Failure only
 * logs and calls ProcessDisconnection.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class RPCReportAndReceiveReward : RPCTemplate
{
	public event System.Action<WebRewardData> SendGameResultFinished; 

	public void SetWinLose(WinLoseDraw result, string userID, string opponentUserID)
	{
		WWWForm form = new WWWForm();
		// Win maps to 0, Lose to 1, Draw to 2 and Disconnect to 3. Any other enum value adds no
		// result field.
		switch (result)
		{
		case WinLoseDraw.Disconnect: 
			{
				form.AddField("result", 3);
				break;
			}
		case WinLoseDraw.Draw:
			{
				form.AddField("result", 2);
				break;
			}
		case WinLoseDraw.Lose:
			{
				form.AddField("result", 1);
				break;
			}
		case WinLoseDraw.Win:
			{
				form.AddField("result", 0);
				break;
			}
		}
		form.AddField("battleToken", InterScene.Instance.duelManager.BattleToken);
		this.StartRPCCall("reportWinLose", form);
	}

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (SendGameResultFinished != null) SendGameResultFinished(JsonReader.Deserialize<WebRewardData>(response.ContentsJson()));
        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (InterScene.Instance.settings.showLog) Debug.Log("Failed to parse response's contents");
        ProcessDisconnection();
        base.OnRPCFailed(response);
    }
}
