/*
 * Converts text to and from Base64 AES-CBC ciphertext, deriving a 32-byte key from a password and
 * an ASCII salt with Rfc2898DeriveBytes and using the ASCII bytes of the IV string directly.
 * Encrypt and Decrypt do the work. The Defaults wrappers pass them three strings set in the static
 * constructor, and the Slot wrappers pass password, salt and IV fetched from KeyMaterialProvider
 * for one Days value. Encrypt zero-pads, while Decrypt keeps the padding and trims characters
 * afterwards, so text must round-trip through this pair.
 */
using IFw0oHeU3H1BhomVJa;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
    class AesHelper
    {
        static readonly string DefaultPassword;
        static readonly string DefaultSalt;
        static readonly string DefaultIv;

        static internal string Decrypt(string cipherText, string password, string salt, string iv)
        {
            byte[] buffer = Convert.FromBase64String(cipherText);
            // A 32-byte result gives a 256-bit key, and Encrypt derives it the same way, so equal
            // password and salt always give the same key.
            byte[] bytes = new Rfc2898DeriveBytes(password, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.None;
            // The IV string must encode to 16 ASCII bytes, the default block size, or creating the
            // transform throws.
            ICryptoTransform result = rijndaelManaged.CreateDecryptor(bytes, Encoding.ASCII.GetBytes(iv));
            MemoryStream ms = new MemoryStream(buffer);
            CryptoStream cryptoStream = new CryptoStream(ms, result, CryptoStreamMode.Read);
            // Plaintext is never longer than the ciphertext, so a buffer of that size holds it,
            // and count marks how much was filled.
            byte[] array = new byte[buffer.Length];
            int count = cryptoStream.Read(array, 0, array.Length);
            ms.Close();
            cryptoStream.Close();
            // With PaddingMode.None the zero bytes added by Encrypt survive decryption, so
            // characters of the string from K5KyuKwqyI(10138) are trimmed from the end.
            return Encoding.UTF8.GetString(array, 0, count).TrimEnd(kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(10138).ToCharArray());
        }

        internal static string Encrypt(string plainText, string password, string salt, string iv)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plainText);
            byte[] bytes2 = new Rfc2898DeriveBytes(password, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.Zeros;
            ICryptoTransform transform = rijndaelManaged.CreateEncryptor(bytes2, Encoding.ASCII.GetBytes(iv));
            byte[] array;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(bytes, 0, bytes.Length);
                    // Writes the final zero-padded block before the buffer is copied out; 20
                    // plaintext bytes become 32 cipher bytes, or 44 Base64 characters.
                    cryptoStream.FlushFinalBlock();
                    array = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return Convert.ToBase64String(array);
        }

        static internal string DecryptWithDefaults(string cipherText)
        {
            return AesHelper.Decrypt(cipherText, DefaultPassword, DefaultSalt, DefaultIv);
        }

        static internal string EncryptWithDefaults(string plainText)
        {
            return AesHelper.Encrypt(plainText, DefaultPassword, DefaultSalt, DefaultIv);
        }

        static internal string DecryptWithSlot(string cipherText, int Days)
        {
            // All three values come from KeyMaterialProvider with the same Days, so
            // EncryptWithSlot with equal Days produces readable input.
            return AesHelper.Decrypt(cipherText, KeyMaterialProvider.JuLVNdecDf(Days), KeyMaterialProvider.hTxVWLKjdo(Days), KeyMaterialProvider.cmLVVHiCJc(Days));
        }

        static internal string EncryptWithSlot(string plainText, int Days)
        {
            return AesHelper.Encrypt(plainText, KeyMaterialProvider.JuLVNdecDf(Days), KeyMaterialProvider.hTxVWLKjdo(Days), KeyMaterialProvider.cmLVVHiCJc(Days));
        }
        /// <summary>
        /// Runs once before the class is first used, loading the values the Defaults wrappers read.
        /// </summary>
        static AesHelper()
        {
            AesHelper.DefaultPassword = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(11252);
            AesHelper.DefaultSalt = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(11276);
            AesHelper.DefaultIv = kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(11298);
        }
    }
}
