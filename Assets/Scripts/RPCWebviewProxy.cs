/*
 * Turns a webview message of the form path?key=value&... into an RPC call. The part before '?'
 * names the RPC, and each query pair becomes a URL-unescaped form field. Results go back with the
 * stored path: the raw contents on success, or the result and error strings on failure. Both
 * handlers read the single path field, so they report whichever path the latest call stored.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


//RPC method only return String. Webview caller should deal with return value.
public class RPCWebviewProxy : RPCTemplate
{
    public event Action<String, String> RPCWebviewProxyComplete;
    public event Action<String, String, String> RPCWebviewProxyFailed;

    private string path = String.Empty;
    public void CallWebviewProxyRPC(string message)
    {
		if (InterScene.Instance.settings.showLog)
		{
			Debug.Log("Message: " + message);
		}
		// For "shop?id=5" the path is "shop" and rpcParam is "id=5"; text after a second '?' is
		// dropped. Split always returns at least one element, so path is always set.
		string[] parsedMessage = message.Split('?');
        string rpcParam = String.Empty;

        if (parsedMessage.Length > 0)
        {
            path = parsedMessage[0];
        }

        if (parsedMessage.Length > 1)
        {
            rpcParam = parsedMessage[1];
        }

		if (InterScene.Instance.settings.showLog)
		{
			foreach (String tempmessage in parsedMessage)
			{
				Debug.Log(tempmessage);
			}
		}
        
		// The '?' is put back because the pattern expects it first; with no parameters, "?"
		// matches with zero pairs and the form stays empty.
		Dictionary<string, string> nvcQueryString = ParseQueryString("?"+rpcParam);
		WWWForm form = new WWWForm();

		foreach (KeyValuePair<string, string> pair in nvcQueryString)
		{
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log("Key: " + pair.Key + " Value: " + pair.Value);
			}
			// Only values are unescaped; keys go in exactly as parsed.
			form.AddField(pair.Key, WWW.UnEscapeURL(pair.Value));
		}
		this.StartRPCCall(path, form);
    }
		

	/// <summary>
	/// Each repetition of the nv group adds one n and one v capture, so index i pairs them:
	/// "?a=1&amp;b=2" gives {a:"1", b:"2"}. A repeated key makes Dictionary.Add throw.
	/// </summary>
	private static Dictionary<string,string> ParseQueryString(string queryString) {
		Dictionary<string,string> nvc = new Dictionary<string,string>();
		// RegEx accepts incorrectly-formated strings as well and tries to parse them.
		string re = @"\?(?<nv>(?<n>[^=]*)=(?<v>[^&]*)[&]?)*";
		Regex r = new Regex(re, RegexOptions.ExplicitCapture);
		Match m = r.Match(queryString);
			for(int i = 0; i < m.Groups["nv"].Captures.Count; i++) {
				nvc.Add(m.Groups["n"].Captures[i].Value, m.Groups["v"].Captures[i].Value);
			}
		return nvc;
	}
		
    #region override

    protected override void OnRPCSuccess(RPCResponse response)
    {
        if (RPCWebviewProxyComplete != null)
        {
            RPCWebviewProxyComplete(path, response.contents);
        }

        base.OnRPCSuccess(response);
    }

    protected override void OnRPCFailed(RPCResponse response)
    {
        if (RPCWebviewProxyFailed != null)
        {
            RPCWebviewProxyFailed(path, response.result.ToString(), response.error);
        }

        base.OnRPCFailed(response);
    }
    #endregion
}
