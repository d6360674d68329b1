/*
 * Hashes strings to lowercase hex, and encrypts or decrypts strings with AES using Base64 for the
 * cipher text. Each hash method encodes the input as UTF-8, hashes it with a new algorithm
 * instance and formats the digest through ToHex. Each AES method gets a configured Aes from
 * CreateAes, sets the IV in CBC mode, and streams the bytes through Transform. A decrypt call
 * gives back the text only when it is given the same key and IV strings as the encrypt call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utility.Toolbox
{
    /// <summary>
    /// 雜湊與AES加解密
    /// 雜湊結果皆為小寫16進位字串, 字串一律以UTF-8轉換位元組
    /// </summary>
    public static class Cryption
    {
        #region 雜湊
        public static string ComputeSHA256Hash(string source)
        {
            using (var sha256 = SHA256.Create())
            {
                // A null source makes GetBytes throw ArgumentNullException. An empty string still
                // hashes to a full-length digest.
                return ToHex(sha256.ComputeHash(Encoding.UTF8.GetBytes(source)));
            }
        }

        public static string ComputeSHA1Hash(string source)
        {
            using (var sha1 = SHA1.Create())
            {
                return ToHex(sha1.ComputeHash(Encoding.UTF8.GetBytes(source)));
            }
        }

        public static string ComputeMD5Hash(string source)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(source)));
            }
        }

        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                // x2 writes two lowercase digits per byte and keeps the leading zero, so byte 10
                // gives 0a and a 32-byte SHA-256 digest gives 64 characters.
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
        #endregion

        #region AES
        /// <summary>
        /// AES-CBC, PKCS7
        /// 金鑰為prefix的UTF-8位元組(16碼即AES-128), 初始向量為postfix的UTF-8位元組(須為16碼)
        /// </summary>
        public static string EncryptAESToBase64(string plainText, string prefix, string postfix)
        {
            using (var aes = CreateAes(prefix, CipherMode.CBC))
            {
                // The IV must come to exactly 16 bytes, or this assignment throws
                // CryptographicException. A non-ASCII character takes two or more bytes in UTF-8,
                // so 16 characters can still be too long.
                aes.IV = Encoding.UTF8.GetBytes(postfix);
                return Convert.ToBase64String(Transform(aes.CreateEncryptor(), Encoding.UTF8.GetBytes(plainText)));
            }
        }

        public static string DecryptAESFromBase64(string base64Text, string prefix, string postfix)
        {
            using (var aes = CreateAes(prefix, CipherMode.CBC))
            {
                aes.IV = Encoding.UTF8.GetBytes(postfix);
                // Invalid Base64 throws FormatException. A wrong key or IV usually fails the PKCS7
                // padding check and throws CryptographicException instead of returning text.
                return Encoding.UTF8.GetString(Transform(aes.CreateDecryptor(), Convert.FromBase64String(base64Text)));
            }
        }

        /// <summary>
        /// AES-ECB, PKCS7, 金鑰為key的UTF-8位元組(16/24/32碼)
        /// </summary>
        public static string EncryptAESecbToBase64(string plainText, string key)
        {
            using (var aes = CreateAes(key, CipherMode.ECB))
            {
                return Convert.ToBase64String(Transform(aes.CreateEncryptor(), Encoding.UTF8.GetBytes(plainText)));
            }
        }

        public static string DecryptAESecbFromBase64(string base64Text, string key)
        {
            using (var aes = CreateAes(key, CipherMode.ECB))
            {
                return Encoding.UTF8.GetString(Transform(aes.CreateDecryptor(), Convert.FromBase64String(base64Text)));
            }
        }

        private static Aes CreateAes(string key, CipherMode mode)
        {
            var aes = Aes.Create();
            aes.Mode = mode;
            aes.Padding = PaddingMode.PKCS7;
            // Only keys of 16, 24 or 32 bytes are accepted, giving AES-128, -192 or -256. Any
            // other length throws CryptographicException here.
            aes.Key = Encoding.UTF8.GetBytes(key);
            return aes;
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (transform)
            using (var output = new MemoryStream())
            {
                // The CryptoStream must be disposed before ToArray runs, because disposing it
                // writes the final padded block. Reading output inside this block would lose that
                // last block.
                using (var stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                {
                    stream.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }
        #endregion
    }
}
