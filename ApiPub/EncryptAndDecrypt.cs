using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ApiPub
{
    /// <summary>
    /// ini里密码等的加解密：DES（CBC），密钥取key的前8个字符，结果为Base64文本
    /// </summary>
    public class EncryptAndDecrypt
    {
        private static ICryptoTransform GetTransform(string Key, bool Encrypt)
        {
            // Only the first 8 characters count, so keys that share them are interchangeable, and
            // shorter keys are padded with spaces. Those characters must be ASCII, because DES
            // needs exactly 8 key bytes.
            byte[] k = Encoding.UTF8.GetBytes(Key.PadRight(8).Substring(0, 8));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // The key also serves as the IV, so equal plaintexts always give equal Base64 text.
            return Encrypt ? des.CreateEncryptor(k, k) : des.CreateDecryptor(k, k);
        }

        public static string EncryptDES(string encryptString, string Key)
        {
            if (string.IsNullOrEmpty(encryptString))
                return "";
            byte[] input = Encoding.UTF8.GetBytes(encryptString);
            return Convert.ToBase64String(GetTransform(Key, true).TransformFinalBlock(input, 0, input.Length));
        }

        /// <summary>
        /// 不是本方法加密的文本（解不开）原样返回
        /// </summary>
        public static string DecryptDES(string decryptString, string Key)
        {
            if (string.IsNullOrEmpty(decryptString))
                return "";
            try
            {
                byte[] input = Convert.FromBase64String(decryptString);
                return Encoding.UTF8.GetString(GetTransform(Key, false).TransformFinalBlock(input, 0, input.Length));
            }
            catch (Exception)
            {
                // Bad Base64, a failed unpadding and a null Key all end here and return the input
                // unchanged.
                return decryptString;
            }
        }
    }
}
