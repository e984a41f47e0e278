/*
 * Holds the JSON envelope of an RPC reply: a result code, an error text and a contents string that
 * carries a further JSON document.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Globalization;

public class RPCResponse
{
    public int result;
    public string error;
    public string contents;

    /// <summary>
    /// Only result 0 counts as success; any other code goes to OnRPCFailed.
    /// </summary>
    public bool IsResponseSuccessful()
    {
        if (result == 0)
        {
            return true;
        }
        return false;
    }

    public string ContentsJson()
    {
        return RemoveEnter(DecodeEncodedNonAsciiCharacters(this.contents));
    }
    
    static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return Regex.Replace(
            value,
            @"\\u(?<Value>[a-zA-Z0-9]{4})",
            m => {
                return ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString() ;
        });
    }
    
    /// <summary>
    /// Returns its input unchanged.
    /// </summary>
    static string RemoveEnter(string value){
		return value;
	}
}
