using System;
using RalvaZo.Models.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace RalvaZo.Models.Cryptor
{
    /// <summary> 
    /// 加密文字及解密加密文字的類別 
    /// </summary> 
    public class NordazaCryptor
    {
        //預設加密密碼
        private const string cPwHash = "PASSWORD_PLACEHOLDER";

        //加密用的 Salt 值
        private const string cSalt = "SALT_PLACEHOLDER";

        //加密預設起始值
        private const string cIv = "IV_PLACEHOLDER16";

        /// <summary> 
        /// 使用 RijndaelManaged 加密傳入的字串。 
        /// </summary> 
        /// <param name="textToEncrypt">代加密字串。</param> 
        /// <param name="pwHash">產生金鑰用的密碼，未指定則使用預設加密密碼。</param> 
        /// <returns>加密後的字串。如果輸入的字串為 null 或 ""，則回傳原字串。</returns> 
        public static string Encrypt(string textToEncrypt,string pwHash=cPwHash) { return Cryptor(textToEncrypt, pwHash, true); }

        /// <summary> 
        /// 使用 RijndaelManaged 解密傳入的字串。 
        /// </summary> 
        /// <param name="textEncrypted">待解密字串。</param> 
        /// <param name="pwHash">產生金鑰用的密碼，未指定則使用預設加密密碼。</param> 
        /// <returns>解密後的字串。如果輸入的字串為 null 或 ""，則回傳原字串。</returns> 
        public static string Decrypt(string textEncrypted, string pwHash = cPwHash) { return Cryptor(textEncrypted, pwHash, false); }

        /// <summary> 
        /// 使用 RijndaelManaged 加解密文字。 
        /// </summary> 
        /// <param name="text">欲加密的文字或解密的密文。 </param> 
        /// <param name="pwHash">產生金鑰用的密碼。 </param> 
        /// <param name="isEncrypt">布林型別值，如果為 true 則為要加密操作；如果為 false 則為解密操作。 </param> 
        /// <returns>如果 text 為 null 或 ""則回傳原值，為加密密文或解密的明文。</returns>
        private static string Cryptor(string text,string pwHash,bool isEncrypt = true)
        {
            // Null and "" pass through unchanged in both directions and never reach the cipher.
            if (string.IsNullOrEmpty(text)) { return text; }

            // PBKDF2 over pwHash and the fixed salt makes a 32-byte key. The same pwHash always
            // gives the same key, and decryption depends on that.
            var l_Key = new Rfc2898DeriveBytes(pwHash, Encoding.ASCII.GetBytes(cSalt)).GetBytes(32);
            l_Key.ThrowIfNullOrEmpty("pwHash");

            // The IV setter rejects any length other than the block size, 16 bytes by default. The
            // constant must therefore stay 16 ASCII characters.
            var l_Iv = Encoding.ASCII.GetBytes(cIv);

            if (isEncrypt)
            {
                var l_Encrypted = EncryptBytes(Encoding.UTF8.GetBytes(text), l_Key, l_Iv);

                // Base64 keeps the ciphertext a printable string. Decrypt expects this exact form
                // and throws FormatException on other text.
                return Convert.ToBase64String(l_Encrypted);
            }
            else
            {
                var l_Decrypted = DecryptBytes(Convert.FromBase64String(text), l_Key, l_Iv);

                // Decoding as UTF-8 matches the encoding used on the encrypt side.
                return Encoding.UTF8.GetString(l_Decrypted);
            }
        }

        /// <summary> 
        /// 依指定的 KEY 和 IV，使用 RijndaelManaged 加密二位元陣列的資料。 
        /// </summary> 
        /// <param name="bytesToEncrypt">欲加密的二位元陣列的資料。 </param> 
        /// <param name="key">加密演算法 RijndaelManaged 所要用的 Key。</param>
        /// <param name="iv">加密演算法 RijndaelManaged 所要用的 IV。</param>
        /// <returns>寫入 CryptoStream 物件加密的二位元資料。</returns>
        private static byte[] EncryptBytes(byte[] bytesToEncrypt,byte[] key,byte[] iv)
        {
            key.ThrowIfNullOrEmpty("bytesToEncrypt");

            byte[] l_Encrypted = null;
            using (RijndaelManaged l_Rijndael = new RijndaelManaged())
            {
                l_Rijndael.Key = key;
                l_Rijndael.IV = iv;

                ICryptoTransform l_E = l_Rijndael.CreateEncryptor(l_Rijndael.Key, l_Rijndael.IV);

                using (MemoryStream l_Me = new MemoryStream())
                using (CryptoStream l_C = new CryptoStream(l_Me, l_E, CryptoStreamMode.Write))
                {
                    l_C.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
                    // FlushFinalBlock writes the padded last block; reading the stream before it
                    // loses that block. Under the default PKCS7 padding, 5 bytes of input give 16
                    // and 16 bytes give 32.
                    l_C.FlushFinalBlock();

                    //將加密後的位元組陣列從記憶體資料流讀入 encrypted 中
                    l_Encrypted = l_Me.ToArray();

                    l_C.Close();
                    l_Me.Close();
                }
            }

            return l_Encrypted;
        }

        /// <summary> 
        /// 依指定的 KEY 和 IV，使用 RijndaelManaged 解密二位元陣列的資料。 
        /// </summary> 
        /// <param name="bytesToDecrypt">欲解密的二位元陣列的資料。 </param> 
        /// <param name="key">解密演算法 RijndaelManaged 所要用的 Key。</param>
        /// <param name="iv">解密演算法 RijndaelManaged 所要用的 IV。</param>
        /// <returns>從 CryptoStream 物件讀回解密的二位元資料。</returns> 
        private static byte[] DecryptBytes(byte[] bytesToDecrypt,byte[] key,byte[] iv)
        {
            bytesToDecrypt.ThrowIfNullOrEmpty("bytesToDecrypt");

            // Padded plaintext is never longer than the ciphertext, so this first size normally
            // fits. A 32-byte ciphertext holding 16 bytes of plaintext is read in, then trimmed.
            var l_Decrypt = new byte[bytesToDecrypt.Length];
            using (RijndaelManaged l_Rijndael = new RijndaelManaged())
            {
                l_Rijndael.Key = key;
                l_Rijndael.IV = iv;

                ICryptoTransform l_D = l_Rijndael.CreateDecryptor(l_Rijndael.Key, l_Rijndael.IV);
                using (MemoryStream l_Me = new MemoryStream(bytesToDecrypt))
                using (CryptoStream l_C = new CryptoStream(l_Me, l_D, CryptoStreamMode.Read))
                {
                    int maxOffset = 0, readSize;
                    // Read may return fewer bytes than asked, so the loop runs until it returns 0.
                    // A wrong key or IV usually throws CryptographicException here during padding
                    // removal.
                    while (0 < (readSize = l_C.Read(l_Decrypt, maxOffset, l_Decrypt.Length - maxOffset)))
                    {
                        maxOffset += readSize;
                        // The buffer doubles once it is full, so Read is never asked for 0 bytes,
                        // which would end the loop early.
                        if (1 > l_Decrypt.Length - maxOffset)
                        {
                            System.Array.Resize(ref l_Decrypt, l_Decrypt.Length * 2);
                        }
                    }

                    if (maxOffset != l_Decrypt.Length)
                    {
                        // This trims the buffer to the bytes actually decrypted.
                        System.Array.Resize(ref l_Decrypt, maxOffset);
                    }

                    l_C.Close();
                    l_Me.Close();
                }
            }

            return l_Decrypt;
        }
    }
}
