using System;
using System.Linq;
using System.Web;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Configuration;

namespace GalvaTia
{
    /// <summary>
    /// Symmetric helper around RijndaelManaged in CBC mode with PKCS7 padding. Decryption takes its
    /// key and IV from the "key" and "IV" app settings.
    /// </summary>
    public class AESHelper
    {
        /// <summary>
        /// Decrypts the string from bytes.
        /// </summary>
        /// <param name="cipherText">The cipher text.</param>
        /// <param name="key">The key.</param>
        /// <param name="iv">The iv.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// cipherText
        /// or
        /// key
        /// </exception>
        private static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            // An empty array is rejected the same way as null, so callers get
            // ArgumentNullException in both cases.
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("key");

            // Declare the string used to hold the decrypted text.
            string plaintext = null;

            // Create an RijndaelManaged object
            // with the specified key and IV.
            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                //Settings
                rijAlg.Mode = CipherMode.CBC;
                // Mode, padding and feedback settings must stay identical to those in
                // EncryptStringToBytes, or decryption ends in a padding error.
                rijAlg.Padding = PaddingMode.PKCS7;
                rijAlg.FeedbackSize = 128;

                // The Key and IV setters throw for sizes Rijndael does not accept, so a bad length
                // fails here, before any data is read.
                rijAlg.Key = key;
                rijAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                // Any failure in this block, including a wrong key or corrupt padding, yields the
                // literal string "keyError" instead of an exception, so callers must compare
                // against that value.
                try
                {
                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {

                            // StreamReader defaults to UTF-8, which matches the StreamWriter used
                            // when encrypting.
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {

                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
                catch
                {
                    plaintext = "keyError";
                }
            }

            return plaintext;

        }

        /// <summary>
        /// Encrypts the String to bytes.
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <param name="key">The key.</param>
        /// <param name="iv">The iv.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// plainText
        /// or
        /// key
        /// </exception>
        public static byte[] EncryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            // Empty text is rejected like null, so this method never returns the single padding
            // block an empty input would produce.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("key");

            byte[] encrypted;
            // Create a RijndaelManaged object
            // with the specified key and IV.
            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                //Settings
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;
                rijAlg.FeedbackSize = 128;

                rijAlg.Key = key;
                rijAlg.IV = iv;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {

                        //Write all data to the stream.
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // ToArray is called after the StreamWriter is disposed, because disposing
                        // it closes the CryptoStream and writes the final padded block. ToArray
                        // still works on the closed MemoryStream. Reading before that point would
                        // lose the last block.
                        encrypted = msEncrypt.ToArray();
                    }

                }
            }
            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }

        /// <summary>
        /// Decrypts the string aes.
        /// </summary>
        /// <param name="cipherText">The cipher text.</param>
        /// <returns></returns>
        public static string DecryptStringAES(string cipherText)
        {
            // Key and IV are the UTF-8 bytes of the config strings, so the key text must encode to
            // 16, 24 or 32 bytes and the IV text to 16. For example, 32 ASCII characters give a
            // 256-bit key. A missing setting throws here.
            byte[] keybytes = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["key"].ToString());
            byte[] ivbytes = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["IV"].ToString());
            // Input must be Base64. A malformed string throws FormatException here, outside the
            // catch that produces "keyError".
            byte[] bytes = System.Convert.FromBase64String(cipherText);
            string result = DecryptStringFromBytes(bytes, keybytes, ivbytes);
            return result;
        }
    }
}
