/*
 * Encrypts a string with AES and returns the IV as an eight-character UTF-16 prefix followed by
 * the Base64 ciphertext; DecryptAES splits that layout apart again. Both methods derive the same
 * 16-byte key from System.Random seeded with the sum of the product name's character codes, so
 * decrypting needs the same product name.
 */
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;

public static class EncryptionUtil
{
    public static string EncryptAES(string data)
    {
        byte[] iv = new byte[16];
        byte[] key = new byte[16];
        using (RandomNumberGenerator iv_rand = RandomNumberGenerator.Create())
        {
            // The IV is redrawn until decoding it as UTF-16 and re-encoding it gives back the same
            // bytes, since it travels as text and DecryptAES recovers it by re-encoding that text.
            do
            {
                iv_rand.GetBytes(iv);
            }
            while (!SurvivesStringRoundTrip(iv));
        }

        int character_sum_of_appname = 0;
        for (int i=0; i < Application.productName.Length; i++)
        {
            char character = Application.productName[i];
            character_sum_of_appname += character;
        }

        // A seeded System.Random yields a fixed byte sequence, so both methods build the same key
        // from the same name.
        var key_rand = new System.Random(character_sum_of_appname);
        key_rand.NextBytes(key);

        ICryptoTransform encryptor = Aes.Create().CreateEncryptor(key, iv);
        byte[] dataBytes = System.Text.Encoding.Unicode.GetBytes(data);
        byte[] encData = encryptor.TransformFinalBlock(dataBytes, 0, dataBytes.Length);
        var ivString = System.Text.Encoding.Unicode.GetString(iv); ;
        string enc = Convert.ToBase64String(encData);
        return ivString + enc;
    }

    private static bool SurvivesStringRoundTrip(byte[] bytes)
    {
        byte[] roundTrip = System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.Unicode.GetString(bytes));
        if (roundTrip.Length != bytes.Length)
        {
            return false;
        }

        for (int i = 0; i < bytes.Length; i++)
        {
            if (roundTrip[i] != bytes[i])
            {
                return false;
            }
        }

        return true;
    }

    public static string DecryptAES(string data)
    {
        byte[] iv = new byte[16];
        byte[] key = new byte[16];

        System.Random iv_rand = new System.Random();
        iv_rand.NextBytes(iv);

        int character_sum_of_appname = 0;
        for (int i = 0; i < Application.productName.Length; i++)
        {
            char character = Application.productName[i];
            character_sum_of_appname += character;
        }

        var key_rand = new System.Random(character_sum_of_appname);
        key_rand.NextBytes(key);

        // Sixteen IV bytes make eight UTF-16 chars, so the first eight chars of the input are the
        // IV and the rest is the Base64 ciphertext.
        var offset = iv.Length / 2;
        var uniqueKeyString = data.Substring(0, offset);
        var ivBytes = System.Text.Encoding.Unicode.GetBytes(uniqueKeyString);
        var base64string = data.Substring(offset);
        ICryptoTransform decryptor = Aes.Create().CreateDecryptor(key, ivBytes);
        byte[] dataBytes = Convert.FromBase64String(base64string);
        byte[] device = decryptor.TransformFinalBlock(dataBytes, 0, dataBytes.Length);
        return System.Text.Encoding.Unicode.GetString(device);
    }
}
