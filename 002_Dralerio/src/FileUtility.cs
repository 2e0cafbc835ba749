/*
 * Writes and reads DES-encrypted files under Application.persistentDataPath using the KEY and IV
 * fields. Objects pass through BinaryFormatter into a CryptoStream, while strings become Base64
 * ciphertext in Encrypt and are read back by Decrypt, which LoadTextAsset also uses for Resources
 * text assets. Load<T> limits deserialization through TypeBinder and returns null for an absent or
 * unreadable file; the string Load returns null only when the file is absent. All methods share
 * the static streams, DES provider and formatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using System.Runtime.Serialization.Formatters.Binary;
using Entitas;

public abstract class FileUtility
{

    private static readonly byte[] IV = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    private static readonly byte[] KEY = new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    private static FileStream fs;
    private static MemoryStream ms;
    private static CryptoStream cryptoStream;
    /// <summary>
    /// The {0} slot takes the file name, so "player" maps to persistentDataPath + "/player".
    /// </summary>
    private static string path = Application.persistentDataPath + "/{0}";
    private static DESCryptoServiceProvider des = new DESCryptoServiceProvider();
    private static BinaryFormatter formatter = new BinaryFormatter();

    public static void Save<T>(T data, string fileName) where T : class
    {
        fs = new FileStream(string.Format(path, fileName), FileMode.Create, FileAccess.Write);
        try
        {
            cryptoStream = new CryptoStream(fs, des.CreateEncryptor(KEY, IV), CryptoStreamMode.Write);
            formatter.Serialize(cryptoStream, data);
            // Closing the CryptoStream writes the final padded block. The finally closes the file
            // even if Serialize throws, and FileMode.Create has already truncated any earlier
            // file.
            cryptoStream.Close();
        }
        finally
        {
            fs.Close();
        }
    }

    public static void Save(string data, string fileName)
    {
        // Stores Base64 text, the form that the string Load and Decrypt expect.
        File.WriteAllText(string.Format(path, fileName), Encrypt(data, KEY, IV));
    }

    public static T Load<T>(string fileName) where T : class
    {
        if (!File.Exists(string.Format(path, fileName)))
            return null;
        fs = new FileStream(string.Format(path, fileName), FileMode.Open, FileAccess.Read);
        cryptoStream = new CryptoStream(fs, des.CreateDecryptor(KEY, IV), CryptoStreamMode.Read);
        T data;
        try
        {
            // A new binder built from T is set on every call, and any failure here, such as a type
            // the binder rejects or ciphertext that does not decrypt, yields null.
            formatter.Binder = new TypeBinder(typeof(T));
            data = (T)formatter.Deserialize(cryptoStream);
        }
        catch
        {
            data = null;
        }
        cryptoStream.Close();
        fs.Close();
        return data;
    }

    public static string Load(string fileName)
    {
        if (!File.Exists(string.Format(path, fileName)))
            return null;
        // Nothing is caught here, so text that is not Base64 makes Convert.FromBase64String throw.
        return Decrypt(File.ReadAllText(string.Format(path, fileName)), KEY, IV);
    }

    public static string LoadTextAsset(string path)
    {
        TextAsset file = Resources.Load<TextAsset>(path);
        if (!file)
            return null;
        string text = file.text;
        Resources.UnloadAsset(file);
        return Decrypt(text, KEY, IV);
    }
    
    public static string Encrypt(string originalString, byte[] key, byte[] iv)
    {
        ms = new MemoryStream();
        cryptoStream = new CryptoStream(ms, des.CreateEncryptor(key, iv), CryptoStreamMode.Write);
        StreamWriter sw = new StreamWriter(cryptoStream);
        sw.Write(originalString);
        sw.Flush();
        cryptoStream.FlushFinalBlock();
        sw.Flush();
        // GetBuffer can return more bytes than were written, so only ms.Length bytes are encoded.
        // For example, a 10-byte UTF-8 string pads to two 8-byte DES blocks, 16 bytes, which gives
        // 24 Base64 characters.
        return System.Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
    }

    public static string Decrypt(string cryptedString, byte[] key, byte[] iv)
    {
        ms = new MemoryStream(System.Convert.FromBase64String(cryptedString));
        cryptoStream = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cryptoStream);
        return sr.ReadToEnd();
    }

    /// <summary>
    /// Lets the formatter make only the type that is loaded and the types its serialized fields
    /// hold, so a changed file cannot bring in any other class; it then loads as null.
    /// </summary>
    private class TypeBinder : SerializationBinder
    {
        private readonly HashSet<Type> _allowed = new HashSet<Type>();

        public TypeBinder(Type root)
        {
            Allow(root);
        }

        private void Allow(Type type)
        {
            // Add returns false for a type already allowed, which stops recursion on repeats and
            // on self-referencing types. GetElementType returns null for non-arrays, which ends
            // that branch.
            if (type == null || !_allowed.Add(type))
                return;
            Allow(type.GetElementType());
            foreach (var argument in type.GetGenericArguments())
                Allow(argument);
            // Only declared field types are added, skipping NonSerialized fields. A field typed as
            // a base class or interface therefore admits that type alone, and a derived instance
            // stored there fails to bind unless it is reached elsewhere.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsNotSerialized)
                    Allow(field.FieldType);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // The name is rebuilt from the stream's assembly and type names. The exception thrown
            // for an unresolved or unlisted type is caught by Load<T>.
            var type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !_allowed.Contains(type))
                throw new SerializationException("Type " + typeName + " is not allowed here");
            return type;
        }
    }

}
