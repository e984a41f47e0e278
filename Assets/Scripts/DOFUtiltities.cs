/*
 * Extension and helper methods. They round-trip objects through XML with XmlSerializer and
 * in-memory string readers and writers, split a string into fixed-size chunks, and clone a list
 * element by element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System;

public static class DOFUtiltities
{
    /// <summary>
    /// The serializer is built from the object's runtime type, so a derived instance is written
    /// with its own members. A null instance throws at GetType.
    /// </summary>
    public static string XmlSerializeToString(this object objectInstance)
    {
        var serializer = new XmlSerializer(objectInstance.GetType());
        var sb = new StringBuilder();

        using (TextWriter writer = new StringWriter(sb))
        {
            serializer.Serialize(writer, objectInstance);
        }

        return sb.ToString();
    }

    /// <summary>
    /// The cast throws if the XML holds a type that cannot be cast to T.
    /// </summary>
    public static T XmlDeserializeFromString<T>(string objectData)
    {
        return (T)XmlDeserializeFromString(objectData, typeof(T));
    }

    public static object XmlDeserializeFromString(string objectData, Type type)
    {
        var serializer = new XmlSerializer(type);
        object result;

        using (TextReader reader = new StringReader(objectData))
        {
            result = serializer.Deserialize(reader);
        }

        return result;
    }

    /// <summary>
    /// Lazy: each chunk is produced as the sequence is enumerated. For example, "abcde" with
    /// maxLength 2 gives "ab", "cd", "e". An empty string yields nothing.
    /// </summary>
    public static IEnumerable<string> SplitLength(this String str, int maxLength)
    {
        for (int index = 0; index < str.Length; index += maxLength)
        {
            yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
        }
    }

    /// <summary>
    /// If any Clone call or cast throws, the method returns null for the whole list rather than a
    /// partial copy. Because ToList forces every element here, the error is caught inside this
    /// method.
    /// </summary>
    public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
    {
        try
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }
        catch
        {
            return null;        
        }
    }
}
