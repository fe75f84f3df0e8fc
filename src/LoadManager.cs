/*
 * Static helpers that persist objects as pretty-printed JsonUtility JSON files named path + name +
 * ".json". An encrypted binary variant stores Base64 3DES text instead. Character save and load go
 * through fresh hidden CharacterObject instances, so only the fields copied here reach the file.
 * Every file method logs exceptions and returns the object it was given.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
using UnityEngine.UI.Extensions.Managers;
using UnityEngine.UI.Extensions.CharacterStore;

internal static class LoadManager
{
    /// <summary>
    /// Text from which Encrypt and Decrypt derive their key. Changing it makes previously written
    /// binary files unreadable.
    /// </summary>
    static readonly string hash = "ENCRYPTION_KEY_PLACEHOLDER";

    /// <summary>
    /// Just saves some data to memory
    /// </summary>
    internal static T Save<T>(T data, string name, string path)
    {
        try
        {
            // Name is appended directly to path, so path must end with a separator.
            string fullPath = path + name + ".json";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllText(path + name + ".json", JsonUtility.ToJson(data, true));
        }
        catch (System.Exception ex)
        {
            MonoDebug.LogError("Method <Save>: Exception - " + ex, true);
        }
        // Returns the same object it received, whether or not the write succeeded.
        return data;
    }

    /// <summary>
    /// Just loads some data from memory
    /// </summary>
    internal static T Load<T>(T data, string name, string path)
    {
        try
        {
            string fullPath = path + name + ".json";
            
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // With no file, data comes back unchanged, keeping whatever defaults the caller set.
            if (!File.Exists(fullPath))
            {
                // we create new one if not exists
                return data;
            }

            // Overwrites only the fields present in the JSON and leaves the rest of data as it
            // was.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(fullPath), data);
        }
        catch (System.Exception ex)
        {
            MonoDebug.LogError("Method <Load>: Exception - " + ex, true);
        }
        return data;
    }

    /// <summary>
    /// Saves character at specified in settings path
    /// </summary>
    internal static CharacterObject SaveCharacterData(CharacterObject data)
    {
        string path = PathManager.GetCharacterPath();

        HeroType type = data.characterType;
        bool unlocked = data.isUnlocked;
        bool selected = data.isSelected;

        bool isGirl = data.isGirl;
        bool special = data.isSpecial;
        int adsShowed = data.adsShowed;

        // Builds a fresh instance holding only the six copied fields, so the JSON contains just
        // those values. The caller gets this new object, not the one passed in.
        data = ScriptableObject.CreateInstance<CharacterObject>();

        data.name = type.ToString();
        data.characterType = type;
        data.isSelected = selected;
        data.isUnlocked = unlocked;

        data.isGirl = isGirl;
        data.isSpecial = special;
        data.adsShowed = adsShowed;

        data = Save(data, type.ToString(), path);
        // HideAndDontSave keeps the runtime instance out of scene saving and out of unused-asset
        // unloading.
        data.hideFlags = HideFlags.HideAndDontSave;

        return data;
    }

    /// <summary>
    /// Loads character at specified in settings path
    /// </summary>
    internal static CharacterObject LoadCharacterData(CharacterObject data)
    {
        GGManager.Log("加载角色数据");
        string path = PathManager.GetCharacterPath();

        HeroType type = data.characterType;
        // Only the type is taken from the argument. The other fields, characterType included, come
        // from the file; with no file they keep a new CharacterObject's defaults.
        data = ScriptableObject.CreateInstance<CharacterObject>();
        
        data.name = type.ToString();

        data = Load<CharacterObject>(data, type.ToString(), path);
        data.hideFlags = HideFlags.HideAndDontSave;

        return data;
    }

    #region EncryptionMethods - if you want to use them!

    /// <summary>
    /// Just saving Object in memory as Serializable
    /// </summary>
    internal static void SaveBinary<T>(T data, string name, string path)
    {
        try
        {
            // Unlike Save, no ".json" extension is added here.
            string fullPath = path + name;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            FileStream file = File.Create(fullPath);
            var jsonEncryptedString = Encrypt(JsonUtility.ToJson(data, true));
            BinaryWriter writer = new BinaryWriter(file);
            // BinaryWriter.Write(string) adds a length prefix, which ReadString in LoadBinary
            // expects.
            writer.Write(jsonEncryptedString);
            file.Close();
        }
        catch (System.Exception ex)
        {
            MonoDebug.LogError("Method <SaveBinary>: Exception - " + ex, true);
        }
    }

    /// <summary>
    /// Loads settings from memory
    /// </summary>
    internal static T LoadBinary<T>(T data, string name, string path)
    {
        try
        {
            string fullPath = path + name;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            if (!File.Exists(fullPath))
            {
                // we create new one if not exists
                return data;
            }

            FileStream file = File.Open(fullPath, FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            var json = reader.ReadString();
            // A Base64 or decryption failure throws before the overwrite and is logged in the
            // catch. In that case data is returned untouched.
            JsonUtility.FromJsonOverwrite(Decrypt(json), data);
            file.Close();
        }
        catch (System.Exception ex)
        {
            MonoDebug.LogError("Method <LoadBinary>: Exception - " + ex, true);
        }
        return data;
    }

    internal static string Encrypt(string json)
    {
        byte[] keyArray;
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(json);

        using (MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider())
        {
            // MD5 yields 16 bytes, which TripleDES accepts as a two-part key. Decrypt must derive
            // it in exactly the same way.
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(hash));

            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
                { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
            {
                ICryptoTransform cTransform = tdes.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                // Base64 keeps the ciphertext storable as a string.
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
        }
    }

    internal static string Decrypt(string md5String)
    {
        byte[] keyArray;
        // Expects the Base64 output of Encrypt and reverses each of its steps in order.
        byte[] toDecryptArray = Convert.FromBase64String(md5String);

        using (MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider())
        {
            keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(hash));

            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider
                { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
            {
                ICryptoTransform cTransform = tdes.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
        }
    }
    #endregion
}
