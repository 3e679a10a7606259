/*
 * Converts strings to bytes and back with Triple DES, keyed by an MD5 hash of a passphrase that
 * InitializeService sets once. Encrypt encodes the text as UTF-32 and then encrypts it, and
 * Decrypt reverses both steps, so data can only be read back with the passphrase that encrypted
 * it. Until a passphrase is set, both methods pass the UTF-32 bytes through without encrypting
 * them.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using BRIMEBEX.Framework.Services;

namespace BRIMEBEX.Framework.Security.Cryptography
{
  public static class Cypher
  {
    private static readonly byte[] IVector = new byte[] { 17, 9, 47, 27, 0, 22, 189, 34 };
    private static readonly Encoding DefaultEncoding = Encoding.UTF32;

    public static Boolean Initialized { get; private set; }
    public static String Passphrase { get; private set; }
    /// <summary>
    /// MD5 yields 16 bytes, a length Triple DES accepts as a two-part key; the key is recomputed
    /// from Passphrase on every access.
    /// </summary>
    private static Byte[] EncryptionKey
    {
      get
      {
        Byte[] output = null;
        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
          try
          {
            Byte[] data = Encoding.UTF8.GetBytes(Passphrase);
            output = md5.ComputeHash(data);
          }
          finally
          {
            if (md5 != null)
              md5.Clear();
          }
        }

        return output;
      }
    }

    /// <summary>
    /// Succeeds only once; a second call throws even with the same passphrase, so the key cannot
    /// change later.
    /// </summary>
    public static void InitializeService(String passphrase)
    {
      if (Initialized)
        throw new ServiceAlreadyInitializedException();

      if (String.IsNullOrWhiteSpace(passphrase))
        throw new InitializationParameterIsNotValidException(passphrase, "passphrase");

      Initialized = true;
      Passphrase = passphrase;
    }

    public static Byte[] Encrypt(String expression)
    {
      // Whitespace-only text is rejected too, so "  " throws even though it is not null.
      if (String.IsNullOrWhiteSpace(expression))
        throw new ArgumentNullException("expression");

      Byte[] unencryptedData = DefaultEncoding.GetBytes(expression);

      if (String.IsNullOrWhiteSpace(Passphrase))
        return unencryptedData;


      Byte[] encrypted = null;

      using (TripleDESCryptoServiceProvider tdsp = new TripleDESCryptoServiceProvider())
      {
        tdsp.Key = EncryptionKey;
        tdsp.IV = IVector;

        using (ICryptoTransform ct = tdsp.CreateEncryptor())
          encrypted = ct.TransformFinalBlock(unencryptedData, 0, unencryptedData.Length);
      }

      return encrypted;
    }

    public static String Decrypt(Byte[] encryptedData)
    {
      if (encryptedData == null || encryptedData.Length == 0)
        throw new ArgumentNullException("encryptedData");

      if (String.IsNullOrWhiteSpace(Passphrase))
        return DefaultEncoding.GetString(encryptedData);


      Byte[] unencryptedData = null;
      using (TripleDESCryptoServiceProvider tdsp = new TripleDESCryptoServiceProvider())
      {
        tdsp.Key = EncryptionKey;
        tdsp.IV = IVector;

        using (ICryptoTransform ct = tdsp.CreateDecryptor())
          unencryptedData = ct.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
      }

      return DefaultEncoding.GetString(unencryptedData);
    }
  }
}
