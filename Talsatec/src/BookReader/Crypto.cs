/*
 * Keeps a generated document password in the temp folder in a form other users cannot read back.
 * The text is AES-encrypted with a key derived from this user and machine; the stored form is
 * Base64 of the IV length, the IV and the cipher text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Talsatec.BookReader
{
    static class Crypto
    {
        private static readonly byte[] mSalt = Encoding.ASCII.GetBytes("BookReader.Crypto");

        private static byte[] Key()
        {
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Environment.UserName + "@" + Environment.MachineName, mSalt, 1000))
            {
                return key.GetBytes(32);
            }
        }

        public static string EncryptStringAES(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (MemoryStream output = new MemoryStream())
            {
                aes.Key = Key();
                output.Write(BitConverter.GetBytes(aes.IV.Length), 0, 4);
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecryptStringAES(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            int ivLength = BitConverter.ToInt32(data, 0);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key();
                byte[] iv = new byte[ivLength];
                Array.Copy(data, 4, iv, 0, ivLength);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, 4 + ivLength, data.Length - 4 - ivLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
