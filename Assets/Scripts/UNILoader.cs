/*
 * Maps an avatar key to a resource path through two index-matched lists, falling back to the first
 * path for unknown keys.
 */
using UnityEngine;

public class UNILoader : MonoBehaviour {
    public System.Collections.Generic.List<string> keys;
    public System.Collections.Generic.List<string> resourcesPath;

    public string LoadAvatar(string key)
    {
        var i = keys.FindIndex( (n) =>
            {return (n == key);}
        );
        if (i == -1)
        {
            i=0; // The most normal avatars :)
        }
        return resourcesPath[i];
    }
}
