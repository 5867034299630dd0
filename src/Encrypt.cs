/*
 * Holds two unrelated sets of static helpers. The first applies or reverses a bit rotation plus a
 * fixed offset on 8- or 16-bit values, with the rotation count taken from nibbles of a
 * caller-supplied serial number; DecryptDate also unpacks its result into a year, month and day.
 * The second encrypts and decrypts strings with DES, using either the shared Key property or a
 * caller key, and exchanges the ciphertext as Base64. The DES methods never throw to the caller:
 * any failure returns string.Empty.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security;



namespace ixlaDor
{
    public static class Encrypt
    {
        /// <summary>
        /// Shared key used by the single-argument DES overloads until Key is set; only its first 8
        /// characters are used.
        /// </summary>
        private static string _Key = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// One fixed IV is used by all four DES methods, so equal plaintexts under the same key
        /// give equal ciphertexts.
        /// </summary>
        private static byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// 解密日期算法
        /// 
        /// When the Encrypt Date algorithm is change, this function have to be change 
        /// to fit new Encrypting algorithm.
        /// </summary>
        /// <param name="encryptedDate">The encrypted date  value.</param>
        /// <param name="serialNumber">The serial number  value.</param>
        /// <returns>DateTime date.</returns>
        public static DateTime DecryptDate(UInt16 encryptedDate, byte[] serialNumber)
        {
            UInt16 theDateHack = 0xD900;
            // The rotation count is the XOR of the low nibble of serialNumber[0] and the high
            // nibble of serialNumber[5], so 0 to 15; e.g. 0x13 and 0x50 give 3 ^ 5 = 6 right
            // rotations. serialNumber needs at least 6 bytes.
            byte nibble1 = (byte)(serialNumber[0] & 0x0f);
            byte nibble2 = (byte)(serialNumber[5] >> 4);
            int nibbleDiff = nibble2 ^ nibble1;
            UInt16 encDate = encryptedDate;

            // Each pass is a 16-bit rotate right: the bit shifted out at the bottom goes back into
            // bit 15.
            while (nibbleDiff-- > 0)
            {
                if ((encDate & 0x01) > 0)
                {
                    encDate >>= 0x01;
                    encDate |= 0x8000;
                }
                else
                    encDate >>= 0x01;
            }

            // The offset is removed after the rotation is undone; UInt16 arithmetic wraps below
            // zero.
            encDate -= theDateHack;

            // The value is read as packed fields: bits 9-15 are years since 1980, bits 5-8 the
            // month and bits 0-4 the day. DateTime throws if they do not form a valid date.
            return new DateTime((encDate >> 9) + 1980, (encDate >> 5) & 0x0F, encDate & 0x1f);
        }

        /// <summary>
        /// 解密数据算法
        /// 
        /// When the Encrypt algorithm is change, this function have 
        /// to be change to fit new Encrypting algorithm.
        /// </summary>
        /// <param name="data">The encrypted input data.</param>
        /// <param name="sizeInBytes">The size of data in byte (maximum 2).</param>
        /// <param name="serialNumber">The serial number  value.</param>
        /// <returns>The decrypted data  value.</returns>
        public static UInt16 DecryptData(UInt16 data, int sizeInBytes, byte[] serialNumber)
        {
            UInt16 theDataHack = 0xD8;
            // Unlike DecryptDate, only the low nibble of serialNumber[0] sets the rotation count
            // (0 to 15), matching EncryptData.
            byte lastNibble = (byte)(serialNumber[0] & 0x0F);

            // With sizeInBytes 1 the bottom bit comes back in at bit 7, an 8-bit rotate for values
            // below 0x100, and the result is cut to a byte after subtracting 0xD8; e.g. 0x05 gives
            // (byte)(0x05 - 0xD8) = 0x2D. Any other size is treated as 16 bits.
            if (sizeInBytes == 1)
            {
                while (lastNibble-- > 0)
                {
                    if ((data & 0x01) > 0)
                    {
                        data >>= 0x01;
                        data |= 0x80;
                    }
                    else
                        data >>= 0x01;
                }
                data = (byte)(data - theDataHack);
            }
            else
            {
                // 16-bit rotate right; the subtraction below wraps modulo 65536.
                while (lastNibble-- > 0)
                {
                    if ((data & 0x01) > 0)
                    {
                        data >>= 0x01;
                        data |= 0x8000;
                    }
                    else
                        data >>= 0x01;
                }
                data -= theDataHack;
            }
            return data;
        }

        /// <summary>
        /// 加密数据算法
        /// 
        /// When the Encrypt algorithm is change, this function have 
        /// to be change to fit new Encrypting algorithm.
        /// </summary>
        /// <param name="data">Thr input value.</param>
        /// <param name="sizeInBytes">The size of data in bytes (maximum 2).</param>
        /// <param name="serialNumber">The serial number  value.</param>
        /// <returns>Encrypted data value.</returns>
        public static UInt16 EncryptData(UInt16 data, int sizeInBytes, byte[] serialNumber)
        {
            // Applies the steps of DecryptData in reverse order: add 0xD8, then rotate left by the
            // same count. Round trip for 2 bytes with count 1: 0x1234 + 0xD8 = 0x130C, rotated
            // left gives 0x2618, and DecryptData turns 0x2618 back into 0x130C and then 0x1234.
            byte lastNibble = (byte)(serialNumber[0] & 0x0F);
            UInt16 theDataHack = 0xD8;

            data += theDataHack;

            if (sizeInBytes == 1)
            {
                while (lastNibble-- > 0)
                {
                    // For 1 byte, bit 7 is the bit carried round into bit 0.
                    if ((data & 0x80) > 0)
                    {
                        data <<= 0x01;
                        data |= 0x0001;
                    }
                    else
                        data <<= 0x01;
                }
            }
            else
            {
                while (lastNibble-- > 0)
                {
                    // 16-bit rotate left: bit 15 is carried round into bit 0.
                    if ((data & 0x8000) > 0)
                    {
                        data <<= 0x01;
                        data |= 0x0001;
                    }
                    else
                        data <<= 0x01;
                }
            }

            return data;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public static string Key
        {
            get { return _Key; }
            set
            {
                // Null and values shorter than 8 characters are ignored and the current key is
                // kept, since the DES methods take the first 8 characters.
                if (value == null || value.Length < 8) return;
                _Key = value;
            }
        }

        /// <summary>
        /// 使用自定义密钥加密字符串
        /// </summary>
        /// <param name="encryptString">The encrypt string.</param>
        /// <param name="encryptKey">The encrypt key.</param>
        /// <returns></returns>
        public static string EncryptDES(string encryptString, string encryptKey)
        {
            try
            {
                // The key is the UTF-8 bytes of the first 8 characters, and DES needs exactly 8
                // bytes. A shorter key or characters outside ASCII make this fail, and the method
                // returns string.Empty.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                byte[] rgbIV = IV;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                // The provider's default CBC mode and PKCS7 padding apply, so output is whole
                // 8-byte blocks. A 5-byte input becomes 8 bytes (12 Base64 characters), and an
                // 8-byte input gets a full padding block (16 bytes).
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block; reading mStream before it would
                // lose that block.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 使用公共密钥加密字符串
        /// </summary>
        /// <param name="encryptString">The encrypt string.</param>
        /// <returns></returns>
        public static string EncryptDES(string encryptString)
        {
            try
            {
                // Same steps as the two-argument overload, but with the shared Key.
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 使用公共密钥解密字符串
        /// </summary>
        /// <param name="decryptString">要解密的字符串</param>
        /// <returns></returns>
        public static string DecryptDES(string decryptString)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                // Input that is not valid Base64, was made with another key or has bad padding
                // makes a call throw. The caller then gets string.Empty, the same result as an
                // empty plaintext.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 使用自定义密钥解密字符串
        /// </summary>
        /// <param name="decryptString">要解密的字符串</param>
        /// <param name="decryptKey">The decrypt key.</param>
        /// <returns></returns>
        public static string DecryptDES(string decryptString, string decryptKey)
        {
            try
            {
                // The text comes back only with the same first 8 characters as the key given to
                // EncryptDES.
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = IV;
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
