/*
 * Encrypts and decrypts strings with DES, producing and taking Base64 text. Both methods read the
 * key and IV from the encoded XML file whose path EncodedXML last recorded, so an EncodedXML must
 * already have been constructed. The UTF-8 bytes of each value, after its trailing salt is
 * removed, are used directly and must be 8 bytes long for DES.
 */
using System;
using System.Text;

using System.Security.Cryptography;
using System.IO;

namespace PELDERIX.Library.ToolKit
{
    /// <summary>
    /// 加解密
    /// </summary>
    public class EnDecrypt
    {
        public static byte[] GetKEY_64  //金鑰 需與解密相同
        {
            get { return KEY_64; }
        }
        public static byte[] GetIV_64  //向量 需與解密相同
        {
            get { return IV_64; }
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="value">傳入字串</param>
        /// <returns>回傳加密字串</returns>
        public static string Encrypt(string value)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();      //DES
            MemoryStream memoryStream = new MemoryStream();

            EncodedXML encodedXML = new EncodedXML(EncodedXML.GetFilePath());

            // GetKey(false) returns the plain key text with its trailing salt removed.
            byte[] byteKEY = Encoding.UTF8.GetBytes(encodedXML.GetKey(false));              //取得金鑰
            byte[] byteIV = Encoding.UTF8.GetBytes(encodedXML.GetIV(false));                //取得向量

            CryptoStream cryptoStream = new CryptoStream(memoryStream, DES.CreateEncryptor(byteKEY, byteIV), CryptoStreamMode.Write);
            StreamWriter streamWriter = new StreamWriter(cryptoStream);
            streamWriter.Write(value);
            streamWriter.Flush();
            // FlushFinalBlock writes the padded last block; without it the output would be cut
            // short.
            cryptoStream.FlushFinalBlock();
            memoryStream.Flush();

            // GetBuffer can be longer than the data written, so only Length bytes are encoded.
            return Convert.ToBase64String(memoryStream.GetBuffer(), 0, Convert.ToInt32(memoryStream.Length));
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="value">傳入字串</param>
        /// <returns>回傳解密字串</returns>
        public static string Decrypt(string value)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            // Text that is not valid Base64 throws FormatException here.
            byte[] buffer = Convert.FromBase64String(value);
            MemoryStream memoryStream = new MemoryStream(buffer);

            EncodedXML encodedXML = new EncodedXML(EncodedXML.GetFilePath());

            byte[] byteKEY = Encoding.UTF8.GetBytes(encodedXML.GetKey(false));              //取得金鑰
            byte[] byteIV = Encoding.UTF8.GetBytes(encodedXML.GetIV(false));                //取得向量

            CryptoStream cryptoStream = new CryptoStream(memoryStream, DES.CreateDecryptor(byteKEY, byteIV), CryptoStreamMode.Read);
            StreamReader streamReader = new StreamReader(cryptoStream);
            return streamReader.ReadToEnd();
        }

        private static byte[] KEY_64 = { 1, 2, 3, 4, 5, 6, 7, 8 };
        private static byte[] IV_64 = { 8, 7, 6, 5, 4, 3, 2, 1 };
    }
}
