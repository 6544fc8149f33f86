/*
 * Static helpers that move objects to and from files as JSON through Unity's JsonUtility,
 * optionally Rijndael-encrypted and Base64-encoded, or through BinaryFormatter. The encrypted
 * variants take a 128-bit key from the device's unique identifier, so such a file reads back only
 * where that identifier yields the same first 16 bytes. The JSON readers expect the file to exist,
 * and the calls in BundleUtils and AssetBundleManager check for it first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

public class FileUtils
{
	public const string SEPARATOR = "/";

    /// <summary>
    /// Hyphens are stripped here; the key later takes only the first 16 UTF-8 bytes of what
    /// remains, and fewer than 16 makes Array.Copy throw.
    /// </summary>
    private static readonly string PrivateKey =
        SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);

    public static string ToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    public static void StringToFile(string str, string path)
    {
        File.WriteAllText(path, str);
    }

    public static string FileToString(string path)
    {
        return File.ReadAllText(path);
    }

    public static void EncryptStringToFile(string str, string path)
    {
        str = EncryptData(str);

        File.WriteAllText(path, str);
    }

    public static string EncryptedFileToString(string path)
    {
        string str = File.ReadAllText(path);
        return DecryptData(str);
    }

    public static void ObjToJsonFile(object obj, string path)
    {
        string json = FileUtils.ToJson(obj);
        StringToFile(json, path);
    }

    public static void ObjToEncryptedJsonFile(object obj, string path)
    {
        string json = FileUtils.ToJson(obj);
        EncryptStringToFile(json, path);
    }

    public static T JsonFileToObject<T>(string path)
    {
        string json = FileToString(path);
        return JsonUtility.FromJson<T>(json);
    }

    public static T EncryptedJsonFileToObject<T>(string path)
    {
        string json = EncryptedFileToString(path);
        return JsonUtility.FromJson<T>(json);
    }

    public static string ToUnix(string path)
    {
        // For example "C:\a\b" becomes "C:/a/b"; nothing else in the path is normalized.
        return path.Replace('\\', '/');
    }

    public static T FromJson<T>(string json)
    {
        return JsonUtility.FromJson<T>(json);
    }

    #region Binary

	    public static void SaveToBinary(object obj, string path)
	    {
	        BinaryFormatter bf = new BinaryFormatter();
	        FileStream file = File.Create(path);
	        bf.Serialize(file, obj);

	        file.Close();
	    }
	
	    public static T LoadFromBinary<T>(string path)
	    {
	        // A missing file gives default(T), which is null for reference types, instead of an
	        // exception.
	        if (!File.Exists(path))
	        {
	            return default(T);
	        }
	
	        BinaryFormatter bf = new BinaryFormatter();
	        using FileStream file = File.Open(path, FileMode.Open);
	        var obj = (T)bf.Deserialize(file);
	        file.Close();
	
	        return obj;
	    }
	
	#endregion

    #region Encryption

	    public static string EncryptData(string toEncrypt)
	    {
	        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
	
	        RijndaelManaged rDel = CreateRijndaelManaged();
	
	        ICryptoTransform cTransform = rDel.CreateEncryptor();
	
	        byte[] resultArray = cTransform.TransformFinalBlock(
	            toEncryptArray, 0, toEncryptArray.Length);
	
	        // Base64 lets the ciphertext be written as text; for example, 20 UTF-8 bytes pad to 32
	        // cipher bytes and 44 Base64 characters.
	        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	    }
	
	    public static string DecryptData(string toDecrypt)
	    {
	        // Input must be Base64 text produced by EncryptData with the same key.
	        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
	
	        RijndaelManaged rDel = CreateRijndaelManaged();
	
	        ICryptoTransform cTransform = rDel.CreateDecryptor();
	
	        byte[] resultArray = cTransform.TransformFinalBlock(
	            toDecryptArray, 0, toDecryptArray.Length);
	
	        return UTF8Encoding.UTF8.GetString(resultArray);
	    }
	
	    private static RijndaelManaged CreateRijndaelManaged()
	    {
	        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(PrivateKey);
	
	        RijndaelManaged rDel = new RijndaelManaged();
	
	        byte[] fixedKey = new byte[16];
	        Array.Copy(keyArray, fixedKey, 16);
	
	        rDel.Key = fixedKey;
	
	        // ECB uses no IV, so separately created encryptor and decryptor instances agree when
	        // given only the same key.
	        rDel.Mode = CipherMode.ECB;
	
	        // PKCS7 always adds 1 to 16 bytes, so a 16-byte input grows to 32.
	        rDel.Padding = PaddingMode.PKCS7;
	        
	        return rDel;
	    }

    #endregion

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }
}
