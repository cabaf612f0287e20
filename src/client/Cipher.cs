/*
 * Encrypts and decrypts UTF-8 strings with Rijndael in CBC mode (128-bit block, 256-bit key, PKCS7
 * padding), producing and accepting Base64 text. One static algorithm instance is created lazily
 * by open and shared by both calls. Each call first sets that instance's IV from its argument, so
 * a message decrypts only with the IV it was encrypted with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace com.quaretra.superstar.client
{
    public static class Cipher
    {
        static Rijndael cryptoAlg = null;

        public static void open()
        {
            cryptoAlg = Rijndael.Create();
            cryptoAlg.Mode = CipherMode.CBC;
            cryptoAlg.Padding = PaddingMode.PKCS7;
            cryptoAlg.BlockSize = 128;
            cryptoAlg.KeySize = 256;
            cryptoAlg.Key = Encoding.UTF8.GetBytes(SystemBridgeCS.CopyStringManaged(121141, 64));
        }

        public static void close()
        {
            cryptoAlg = null;
        }

        public static string encrypt(byte[] iv, string data)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            cryptoAlg.IV = iv;
            byte[] encrypt;
            using (var mem = new MemoryStream())
            {
                using (var stream = new CryptoStream(mem, cryptoAlg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var encodeData = Encoding.UTF8.GetBytes(data);
                    stream.Write(encodeData, 0, encodeData.Length);
                }
                // ToArray runs after the CryptoStream is disposed, because disposing writes the
                // final padded block into mem.
                encrypt = mem.ToArray();
            }
            return Convert.ToBase64String(encrypt);
        }

        public static string decrypt(byte[] iv, string data)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            cryptoAlg.IV = iv;
            // Invalid Base64 throws here, outside the try, and reaches the caller; only failures
            // while decrypting, such as bad padding from a wrong key or IV, are logged and
            // returned as null.
            var base64Data = Convert.FromBase64String(data);
            byte[] decrypt = null;
            try
            {
                using (var mem = new MemoryStream())
                {
                    using (var stream = new CryptoStream(mem, cryptoAlg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        stream.Write(base64Data, 0, base64Data.Length);
                    }
                    decrypt = mem.ToArray();
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning(ex);
            }

            if (null != decrypt)
            {
                return Encoding.UTF8.GetString(decrypt);
            }
            return null;
        }
    }
}
