/*
 * Encrypts purchase tokens with AES-128 in CBC mode. The key and the user's UUID are each
 * MD5-hashed to a 32-character hex string, decoded back to 16 bytes, and used as the AES key and
 * IV. The ciphertext is returned as Base64. Errors during encryption are logged and replaced by a
 * fixed Base64 placeholder instead of being thrown. A separate character-by-character XOR helper
 * is also provided.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;

public class DOFEncrypt
{
    #region - For TokenID -

    /// <summary>
    /// Uses the URL-encoded user token cached in InterScene's header information as the UUID.
    /// </summary>
    public static string EncryptPurchaseToken(string token, string key)
    {
        return EncryptPurchaseToken(token, key, InterScene.Instance.headerInformationCache.UserTokenURLEncoded);
    }

    public static string EncryptPurchaseToken(string token, string key, string UUID)
    {
        // MD5 always yields 16 bytes, so both hex strings decode to exactly the 128-bit key and
        // the block-sized IV set below.
        return EncryptToBytes_AES(token, ToMD5(key), ToMD5(UUID));    
    }

    /// <summary>
    /// The input is read as ASCII, so any non-ASCII character becomes '?' before hashing.
    /// </summary>
    private static string ToMD5(string str)   
    {   
        MD5CryptoServiceProvider myMD5 = new MD5CryptoServiceProvider();   
        byte[] arrbytHashValue = System.Text.Encoding.ASCII.GetBytes(str);   
        
        arrbytHashValue = (byte[]) myMD5.ComputeHash(arrbytHashValue);   
        
        string strHashData = String.Empty;   
        
        for (int i = 0; i < arrbytHashValue.Length; i++)   
        {
            // Each byte becomes two lowercase hex digits, so the result is always 32 characters
            // long.
            strHashData += arrbytHashValue[i].ToString("x2").ToLower();
        }        
   
        return strHashData.ToString();        
    }   

    private static byte[] HexStringToBytes(string hex)
    {
        // Takes every even index and parses the two characters there as a base-16 byte; for
        // example, "0aff" gives {0x0A, 0xFF}. With an odd-length string, the last Substring call
        // throws.
        return Enumerable.Range(0, hex.Length)
                 .Where(x => x % 2 == 0)
                 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                 .ToArray();
    }

    /// <summary>
    /// Writes two uppercase hex digits per byte; for example, {0x0A, 0xFF} gives "0AFF".
    /// </summary>
    private static string BytesToHexString(byte[] ba)
    {
        StringBuilder hex = new StringBuilder(ba.Length * 2);
        foreach (byte b in ba)
            hex.Append(b.ToString("X2"));

        return hex.ToString();
    }

    #region - Encrypt -

    private static string EncryptToBytes_AES(string plainText, string key, string iv)
    {
        byte[] encrypted = null;

        // Empty strings are rejected just like null, before the try block, so these exceptions
        // reach the caller instead of being logged.
        if (plainText == null || plainText.Length <= 0)
        {
            throw new ArgumentNullException("plainText");
        }

        if (key == null || key.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }

        if (iv == null || iv.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }

        try
        {
            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                aesAlg.KeySize = 128;

                aesAlg.BlockSize = 128;

                aesAlg.Mode = CipherMode.CBC;

                aesAlg.Key = HexStringToBytes(key);
                aesAlg.IV = HexStringToBytes(iv);

                byte[] data = Encoding.ASCII.GetBytes(plainText);
  
                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor();
                // TransformFinalBlock pads the ASCII bytes (PKCS7 is the default for
                // RijndaelManaged) and returns the whole ciphertext in one call.
                encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log(e);
        }

        // encrypted is still null only if the try block threw. Callers therefore always get a
        // Base64 string, and on failure it is the encoded placeholder text.
        if(encrypted == null)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes("Not Avail"));        
        }
        else
        {        
            return Convert.ToBase64String(encrypted);
        }
    }

    /// <summary>
    /// XORs each character with the key character at the same position modulo the key length; for
    /// example, key "ab" uses a, b, a, b and so on. Running it again with the same key restores the
    /// text. An empty key throws DivideByZeroException on the modulo.
    /// </summary>
    public static string EncryptToString_XOR(string text, string key)
    {
        var result = new StringBuilder();

        for (int c = 0; c < text.Length; c++)
            result.Append((char)((uint)text[c] ^ (uint)key[c % key.Length]));

        return result.ToString();
    }

    #endregion

    #endregion
}
