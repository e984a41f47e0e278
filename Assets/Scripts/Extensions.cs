/*
 * Small helpers for plain collections and Unity math types: int-array membership, approximate
 * vector and quaternion comparison, merging non-generic dictionaries with overwrite, and copying
 * only string keys into a new Hashtable.
 */
using System.Collections;


public static class Extensions
{
    public static bool Contains(this int[] target, int nr)
    {
        // A null array counts as not containing the value. Otherwise the array is scanned linearly
        // until the first match.
        if (target == null)
        {
            return false;
        }

        foreach (int i in target)
        {
            if (i == nr)
            {
                return true;
            }
        }

        return false;
    }


    public static bool AlmostEquals(this UnityEngine.Vector3 target, UnityEngine.Vector3 second, float sqrMagniturePrecision)
    {
        // Squared distance is compared with the precision, strictly less. A precision of 0.01
        // accepts vectors closer than 0.1.
        return (target - second).sqrMagnitude < sqrMagniturePrecision;
    }

    public static bool AlmostEquals(this UnityEngine.Quaternion target, UnityEngine.Quaternion second, float maxAngle)
    {
        return UnityEngine.Quaternion.Angle(target, second) < maxAngle;
    }

    /// <summary>
    /// Adds the key values of the second hashtable to the first. Existing keys in the target are overwritten.
    /// </summary>
    public static void Merge(this IDictionary target, IDictionary addHash)
    {
        // A null source is a no-op, so the target keeps its contents.
        if (addHash == null)
        {
            return;
        }

        foreach (object key in addHash.Keys)
        {
            // Indexer assignment adds new keys and overwrites existing ones.
            target[key] = addHash[key];
        }
    }

    /// <summary>
    /// Adds the key values of the second hashtable to the first, but only string keys. Existing keys in the target are overwritten.
    /// </summary>
    public static void MergeStringKeys(this IDictionary target, IDictionary addHash)
    {
        if (addHash == null)
        {
            return;
        }

        foreach (object key in addHash.Keys)
        {
            // Non-string keys are skipped, so an int key in the source never reaches the target.
            if (!(key is string))
            {
                continue;
            }

            target[key] = addHash[key];
        }
    }


    public static Hashtable StripToStringKeys(this IDictionary original)
    {
        // The original is left untouched and a new Hashtable is returned. For example, {"a":1,
        // 5:2} becomes {"a":1}.
        Hashtable target = new Hashtable();
        foreach (DictionaryEntry pair in original)
        {
            if (!(pair.Key is string))
            {
                continue;
            }

            target[pair.Key] = pair.Value;
        }

        return target;
    }
}
