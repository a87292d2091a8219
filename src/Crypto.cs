/*
 * Encrypts strings with Rijndael (256-bit key, 128-bit block, CBC, PKCS7) using a key and IV that
 * PBKDF2 derives once, and keeps hash-checked key/value entries in Unity PlayerPrefs. Every public
 * entry that needs the derived material calls Init lazily, so callers need no setup order. Each
 * entry's PlayerPrefs name is an MD5 hex of mUserID, the caller's key and mSaltForKey, so the same
 * logical key lands in a different slot per user. A value is stored as its text plus its own MD5
 * hex, then encrypted and Base64-encoded. Reading reverses these steps and returns an empty string
 * on any failure or mismatch.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

class Crypto
{
    /// <summary>
    /// Prefixed into every storage name, so entries written under one mUserID cannot be found under
    /// another.
    /// </summary>
    public static string mUserID = string.Empty;
    public static string mUserName = string.Empty;
    static int mKeySize = 256;
    static int mBlockSize = 128;
    /// <summary>
    /// Length of MakeHash output: 16 MD5 bytes at two hex characters each.
    /// </summary>
    static int mHashLen = 32;
    static bool IsInitialized = false;
    static string mSaltForKey;
    static byte[] mKeys;
    static byte[] mIv;

    // 초기화
    static void Init()
    {
        if (IsInitialized == false)
        {
            // 1. Derive a new Key and Iv from the Key, Iv and Salt.
            byte[] salt = new byte[]
            {
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            };
            string key = "YOUR_ENCRYPTION_KEY";
            string iv = "YOUR_ENCRYPTION_IV";

            // 1000 PBKDF2 iterations yield 16 bytes (mBlockSize / 8), and their 24-character
            // Base64 form is appended to every storage name.
            var saltkey = new Rfc2898DeriveBytes(key, salt, 1000);
            mSaltForKey = Convert.ToBase64String(saltkey.GetBytes(mBlockSize / 8));
            var rfc2898 = new Rfc2898DeriveBytes(iv, salt, 1000);
            // Key and IV are read in sequence from one generator: the first 32 bytes become the
            // key and the next 16 the IV, so the two never share bytes.
            mKeys = rfc2898.GetBytes(mKeySize / 8);
            mIv = rfc2898.GetBytes(mBlockSize / 8);

            IsInitialized = true;
        }
    }

    // md5 hash
    public static string MakeHash(string _original)
    {
        using (MD5CryptoServiceProvider MD5CSP = new MD5CryptoServiceProvider())
        {
            byte[] originalBytes = Encoding.UTF8.GetBytes(_original);
            byte[] hashBytes = MD5CSP.ComputeHash(originalBytes);
            string hash = string.Empty;

            // Convert encrypted bytes back to a string (base 16)
            for (int i = 0; i < hashBytes.Length; ++i)
            {
                // Each byte becomes two lowercase hex digits, e.g. 0x0f gives "0f", so the result
                // is always 32 characters.
                hash += hashBytes[i].ToString("x2");
            }

            return hash;
        }
    }

    // 암호화
    // Returns an encrypted copy of 'bytes'.
    static byte[] encrypt(byte[] _bytesToBeEncrypted)
    {
        using (RijndaelManaged rijn = new RijndaelManaged())
        {
            rijn.KeySize = mKeySize;
            rijn.BlockSize = mBlockSize;
            // Relies on Init having filled mKeys and mIv; the public Encrypt and Decrypt ensure
            // that before calling here.
            rijn.Key = mKeys;
            rijn.IV = mIv;
            rijn.Mode = CipherMode.CBC;
            // PKCS7 always pads to a whole 16-byte block, so 5 input bytes give 16 output bytes
            // and 16 give 32.
            rijn.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform encryptor = rijn.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(_bytesToBeEncrypted, 0, _bytesToBeEncrypted.Length);
            }
        }
    }

    // 디코딩
    // Returns an decrypted copy of 'bytes'.
    static byte[] decrypt(byte[] _bytesToBeDecrypted)
    {
        using (RijndaelManaged rijn = new RijndaelManaged())
        {
            rijn.KeySize = mKeySize;
            rijn.BlockSize = mBlockSize;
            rijn.Key = mKeys;
            rijn.IV = mIv;
            rijn.Mode = CipherMode.CBC;
            rijn.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform decryptor = rijn.CreateDecryptor())
            {
                // A padding check failure throws CryptographicException, which GetSecurityValue
                // catches.
                return decryptor.TransformFinalBlock(_bytesToBeDecrypted, 0, _bytesToBeDecrypted.Length);
            }
        }
    }


    // 스트링 암호화
    public static string Encrypt(string _input)
    {
        if (IsInitialized == false)
        {
            Init();
        }

        // UTF-8 on both sides, so any string round-trips, and Base64 keeps the ciphertext storable
        // as PlayerPrefs text.
        byte[] inputBytes = Encoding.UTF8.GetBytes(_input);
        byte[] encryptedBytes = encrypt(inputBytes);
        return Convert.ToBase64String(encryptedBytes);
    }

    // 스트링 복호화
    public static string Decrypt(string _input)
    {
        if (IsInitialized == false)
        {
            Init();
        }

        // Non-Base64 input throws FormatException here, and GetSecurityValue maps that to an empty
        // result.
        byte[] inputBytes = Convert.FromBase64String(_input);
        byte[] decryptedBytes = decrypt(inputBytes);
        return Encoding.UTF8.GetString(decryptedBytes);
    }

    // String Key & Value
    static void SetSecurityValue(string _key, string _value)
    {
        if (IsInitialized == false)
        {
            Init();
        }

        // 키
        string key = MakeHash(mUserID + _key + mSaltForKey);

        // 값
        string value = _value + MakeHash(_value);
        // The plain value gets a 32-character hex MD5 appended before encryption, so "7" is
        // encrypted as "7" followed by 32 hex digits and can be split and verified on read.
        string encryptedValue = Encrypt(value);

        // The storage name is the hash built above, never the caller's raw key.
        PlayerPrefs.SetString(key, encryptedValue);
        // Flushes to disk after every write.
        Save();
    }

    // get
    static string GetSecurityValue(string _key)
    {
        if (IsInitialized == false)
        {
            Init();
        }

        // 키
        string key = MakeHash(mUserID + _key + mSaltForKey);
        // An absent name yields an empty string, which the check below reports as no value.
        string getValue = PlayerPrefs.GetString(key);

        if (string.IsNullOrEmpty(getValue))
        {
            return string.Empty;
        }

        // 값
        string encryptedValue = getValue;
        string decryptedValue;
        try
        {
            decryptedValue = Decrypt(encryptedValue);
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }

        // 잘못된 데이터
        if (mHashLen > decryptedValue.Length)
        {
            // Text shorter than the 32-character checksum cannot hold a value plus its hash.
            return string.Empty;
        }

        // The last 32 characters are the checksum and the rest is the value, so a stored empty
        // value decrypts to exactly 32 characters and returns empty.
        string value = decryptedValue.Substring(0, decryptedValue.Length - mHashLen);
        string hash = decryptedValue.Substring(decryptedValue.Length - mHashLen);

        // A mismatch is treated the same as a missing entry.
        if (MakeHash(value) != hash)
        {
            return string.Empty;
        }

        return value;
    }

    // 데이타 삭제
    static public void DeleteKey(string _key)
    {
        if (IsInitialized == false)
        {
            Init();
        }

        // The name must be hashed exactly as in Set and Get, or the entry would not be found.
        PlayerPrefs.DeleteKey(MakeHash(mUserID + _key + mSaltForKey));
    }

    // 데이타 전체 삭제
    static public void DeleteAll()
    {
        // Clears every PlayerPrefs entry, not only those written through this class.
        PlayerPrefs.DeleteAll();
    }

    static public void Save()
    {
        PlayerPrefs.Save();
    }
}
