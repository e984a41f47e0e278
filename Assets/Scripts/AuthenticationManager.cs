/*
 * Asks the game server which server to use for the current version and passes the reply text to
 * the shared settings; TryAuth calls RalratiaUser's Initiation before the auth manager's TryAuth.
 */
using UnityEngine;
using System.Collections;

public class AuthenticationManager : MonoBehaviour {
	public void GetWhatTypeToUse()
	{
		StartCoroutine(GetWhatServerToUseCoroutine());
	}
	
	IEnumerator GetWhatServerToUseCoroutine()
	{
		WWWForm tmp = new WWWForm();
		tmp.AddField("Dof", 1);
		
		WWW www = new WWW("http://www.game-server.example/ver/initialize/" + InterScene.Instance.settings.Version, tmp);
		
		yield return www;
		
		InterScene.Instance.settings.SetServerToUse(www.text);
	}
	
    public void TryAuth()
    {
    	RalratiaUser.Instance.Initiation();
    	InterScene.Instance.authManager.TryAuth();
    }
}
