using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace selmcrmi
{
    /// <summary>
    /// The format of the encrypted settings: Rijndael (AES block size) in CBC mode with PKCS7
    /// padding, the key derived from a pass phrase and salt by PasswordDeriveBytes (hash algorithm,
    /// iterations, key size in bits), the 16-character init vector as ASCII; text is UTF-8 and the
    /// cipher text Base64.
    /// </summary>
    public static class StockEx
    {
        /// <summary>
        /// Decrypts; throws CryptographicException when the pass phrase or salt is wrong.
        /// </summary>
        public static string GetData(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] cipher = Convert.FromBase64String(cipherText);
            using (ICryptoTransform decryptor = Cipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize, false))
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        /// <summary>
        /// Encrypts.
        /// </summary>
        public static string SetData(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            using (ICryptoTransform encryptor = Cipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize, true))
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }

        private static ICryptoTransform Cipher(string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize, bool encrypt)
        {
            byte[] iv = Encoding.ASCII.GetBytes(initVector);
            byte[] key;
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations))
                key = password.GetBytes(keySize / 8);
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            return encrypt ? rijndael.CreateEncryptor(key, iv) : rijndael.CreateDecryptor(key, iv);
        }
    }
}
