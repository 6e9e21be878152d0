/*
 * Saves and loads whole object graphs as BinaryFormatter data wrapped in a Rijndael CryptoStream.
 * Both directions share one lazily created Rijndael instance. Its 128-bit key and IV come from
 * PBKDF2 over a fixed password and salt, so anything Write saves can be read back by Read in any
 * later run. Both formatters use VersionDeserializationBinder, which rebinds stored types to the
 * running assembly. Errors are logged and rethrown to the caller.
 */
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/*
 * @brief ファイルの読み込み・書き込み
 * @note Any Exception will be thrown. please use try-catch.
 */
public class FileUtility
{
  private static RijndaelManaged s_rijndael;
  private static string s_password = "PLACEHOLDER_PASSWORD";

  //指定したパスにファイルを作成する。
  public static void Write(object i_obj, string i_path)
	{
    // Open file.
		Stream l_ostream;
    try
		{
      // FileMode.Create replaces any existing file at this path.
      l_ostream = File.Open( i_path, FileMode.Create );
    }
		catch(Exception e)
		{
      Debug.Log("[E] failed to write. Reason: " + e.Message);
      throw;
    }
    // Must run before the encryptor is requested; it builds the shared cipher only on the first
    // call.
    CreateRijndael();

    //暗号化処理
    CryptoStream l_cStream = new CryptoStream( l_ostream,
        s_rijndael.CreateEncryptor(),
        CryptoStreamMode.Write
    );
    // Serialize.
    try {
      IFormatter formatter
        = new BinaryFormatter { Binder = new VersionDeserializationBinder() };
      formatter.Serialize(l_cStream, i_obj);
    }
    catch(SerializationException e) {
      Debug.Log("[E] failed to serialize. Reason: " + e.Message);
      throw;
    }
		finally {
      // Close file.
      l_cStream.Close();
      // Closed after the crypto stream, which writes its final PKCS7-padded block when it is
      // closed.
      l_ostream.Close();
    }
	}

  //指定したパスのファイルが存在するか
  public static bool IsExist(string i_path)
  {
    return File.Exists(i_path);
  }

	// 指定したパスからファイルを読み込む
  public static object Read(string i_path)
	{
    object l_out;
    Stream  l_outsteram;
    // open file.
    try
		{
      // FileMode.Open throws when the file is missing; calling IsExist first avoids the logged
      // exception.
      l_outsteram = File.Open( i_path, FileMode.Open );
    }
		catch(Exception e)
		{
      Debug.Log("[W] failed to read. Reason: " + e.Message);
      throw;
    }
    
    CreateRijndael();
    CryptoStream l_cStream = new CryptoStream(l_outsteram,
        s_rijndael.CreateDecryptor(),
        CryptoStreamMode.Read
    );
    // deserialization
    try {
      IFormatter l_targetFormat = new BinaryFormatter
      {
        Binder = new VersionDeserializationBinder()
      };
      // Only SerializationException is logged here. Other errors, such as a decryption failure,
      // propagate without a log, and the finally block still closes both streams.
      l_out = l_targetFormat.Deserialize(l_cStream);
    }
    catch(SerializationException e) {
      Debug.Log("[E] Failed to deserialize. Reason: " + e.Message);
      throw;
    }
    finally {
      l_cStream.Close();
      l_outsteram.Close();
      Debug.Log(" Close");
    }
    return l_out;
	}
	
	public static void Delete(string i_path)
	{
		try
		{
			File.Delete(i_path);
    }
		catch(Exception e)
		{
      Debug.Log("[W] failed to delete. Reason: " + e.Message);
      throw;
		}
	}

  private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
  {
    byte[] salt = Encoding.UTF8.GetBytes("PLACEHOLDER_SALT");
    Rfc2898DeriveBytes l_rfc = new Rfc2898DeriveBytes(password, salt);
    // PBKDF2 with 1000 iterations; the same password and salt always yield the same bytes.
    l_rfc.IterationCount = 1000;

    // Key and IV come from one derivation stream: with 128-bit sizes, the first 16 bytes become
    // the key and the next 16 become the IV.
    key = l_rfc.GetBytes(keySize / 8);
    iv = l_rfc.GetBytes(blockSize / 8);
  }

  public static void CreateRijndael() {
    // Created once and kept for the life of the process; later calls reuse it.
    if (s_rijndael != null) {
      return;
    }
    Debug.Log("CreateRijndael");
    s_rijndael = new RijndaelManaged();
    s_rijndael.KeySize   = 128;
    s_rijndael.BlockSize = 128;
    s_rijndael.Padding   = PaddingMode.PKCS7;

    byte[] l_key, l_iv;
    GenerateKeyFromPassword(s_password, s_rijndael.KeySize, out l_key, s_rijndael.BlockSize, out l_iv);
    s_rijndael.Key = l_key;
    s_rijndael.IV  = l_iv;
  }
}


//カプセル化したクラスのバージョン合わなくなるので、互換性を考慮して設定ファイルを読み込めるようにする
public sealed class VersionDeserializationBinder : SerializationBinder 
{     
  public override Type BindToType(string assemblyName, string typeName)
  {    
    if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
    { 
      Type l_type = null; 
      // The stored assembly name is discarded and replaced with the assembly that contains this
      // binder, so a type saved under an older assembly version still resolves by name.
      assemblyName = Assembly.GetExecutingAssembly().FullName;

      // Get the type using the typeName and assemblyName
      l_type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
      return l_type;
    }
    // Returning null, here or when Type.GetType finds nothing, leaves the formatter to resolve the
    // type with its default binding.
    return null;
  } 
}
