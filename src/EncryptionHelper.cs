/*
 * Encrypts text with AES into a Base64 string and reverses it, deriving both the AES key and the
 * IV from a password through Rfc2898DeriveBytes with a fixed salt. Both methods derive in the same
 * way, so a given password always yields the same key and IV. Decrypt therefore recovers only text
 * that Encrypt produced with the same password. Text is converted with code page 1252 in both
 * directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class EncryptionHelper
{
    public static string Encrypt(string clearText, string encryptionKey)
    {
        byte[] clearBytes = Encoding.GetEncoding(1252).GetBytes(clearText);
        using (var encryptor = Aes.Create())
        {
            var pdb = new Rfc2898DeriveBytes(encryptionKey, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            // The first 32 derived bytes form a 256-bit key and the next 16 form the IV. Decrypt
            // must draw them in this same order.
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Closing the crypto stream flushes the final padded block into ms before
                    // ToArray reads it.
                    cs.Close();
                }

                clearText = Convert.ToBase64String(ms.ToArray());
            }
        }

        return clearText;
    }

    public static string Decrypt(string cipherText, string encryptionKey)
    {
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        using (var encryptor = Aes.Create())
        {
            var pdb = new Rfc2898DeriveBytes(encryptionKey, new byte[] {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c});
            encryptor.Key = pdb.GetBytes(32);
            encryptor.IV = pdb.GetBytes(16);
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                    cs.Close();
                }

                cipherText = Encoding.GetEncoding(1252).GetString(ms.ToArray());
            }
        }

        return cipherText;
    }
}
