/*
 * Turns text into Base64 AES ciphertext and back, with a key and IV fixed per instance. Each call
 * builds a fresh Aes object with that same key and IV, so equal plaintexts always give equal
 * ciphertexts.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MELBELIO
{
    public class Encryptor
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        /// <summary>
        /// The UTF-8 byte length must be 16, 24 or 32 for the key and 16 for the IV, or the Aes
        /// setters throw. Non-ASCII characters take several bytes each.
        /// </summary>
        public Encryptor(string key, string iv)
        {
            _key = Encoding.UTF8.GetBytes(key);
            _iv = Encoding.UTF8.GetBytes(iv);
        }

        // 암호화 메서드
        public string Encrypt(string text)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = _key;
                aesAlg.IV = _iv;

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer flushes and closes the CryptoStream, which writes
                        // the final padded block. ToArray must come after these blocks end, or the
                        // last block would be missing.
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(text);
                        }
                    }

                    var encrypted = msEncrypt.ToArray();
                    return System.Convert.ToBase64String(encrypted);
                }
            }
        }

        // 복호화 메서드
        public string Decrypt(string encryptedText)
        {
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = _key;
                aesAlg.IV = _iv;

                var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Text that is not valid Base64 throws FormatException here; a wrong key or IV may
                // make the read throw CryptographicException on padding.
                byte[] cipherBytes = System.Convert.FromBase64String(encryptedText);

                using (var msDecrypt = new MemoryStream(cipherBytes))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
