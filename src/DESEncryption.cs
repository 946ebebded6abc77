/*
 * Encrypts a string with DES under a key derived from a password and returns base64 text whose
 * first eight bytes are the IV. TryDecrypt reverses this and reports failure as false instead of
 * throwing. Encrypt makes a fresh IV and uses it as the PBKDF2 salt to derive an 8-byte key, then
 * writes the IV and then the ciphertext into one buffer. TryDecrypt reads that 8-byte prefix back,
 * derives the same key from the password and decrypts the rest.
 */
using System;
using System.Security.Cryptography;
using System.IO;

public class DESEncryption : IEncryption
{
    /// <summary>
    /// PBKDF2 iteration count; Encrypt and TryDecrypt must use the same value or decryption derives
    /// a different key.
    /// </summary>
    private const int Iterations = 1000;

    public DESEncryption()
    {
    }

	public string Encrypt(string plainText, string password)
    {
        if (plainText == null) {
            throw new ArgumentNullException("plainText");
        }

        if (string.IsNullOrEmpty(password)) {
            throw new ArgumentNullException("password");
        }
        var cryptoProvider = new DESCryptoServiceProvider();
        // A new random IV on each call means the same input encrypts differently each time; the IV
        // also serves as the salt below.
        cryptoProvider.GenerateIV();

        var passwordBytes = new Rfc2898DeriveBytes(password, cryptoProvider.IV, Iterations);
        // DES takes an 8-byte key, so exactly 8 derived bytes are requested.
        var keyBytes = passwordBytes.GetBytes(8);

        using (var memoryStream = new MemoryStream()) {
            using (var cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(keyBytes, cryptoProvider.IV), CryptoStreamMode.Write)) {
                // The IV is written to the memory stream directly, not through the cipher, so it
                // sits unencrypted ahead of the ciphertext where TryDecrypt expects it.
                memoryStream.Write(cryptoProvider.IV, 0, cryptoProvider.IV.Length);

                byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock pads and writes the last block; without it the ToArray below
                // would miss the tail.
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
    }

	public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password)) {
			plainText = string.Empty;
			return false;
        }

        try {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (var memoryStream = new MemoryStream(cipherBytes)) {
                var cryptoProvider = new DESCryptoServiceProvider();

                byte[] initVector = new byte[8];
                // Takes the first 8 bytes, the IV written by Encrypt, and leaves the stream
                // positioned at the ciphertext.
                memoryStream.Read(initVector, 0, initVector.Length);

                var passwordBytes = new Rfc2898DeriveBytes(password, initVector, Iterations);
                var keyBytes = passwordBytes.GetBytes(8);

                using (var cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(keyBytes, initVector), CryptoStreamMode.Read)) {
                    using (var reader = new StreamReader(cryptoStream)) {
                        plainText = reader.ReadToEnd();
                        return true;
                    }
                }
            }
		} catch (Exception ex) {
            // Decoding or decryption errors end up here; the out value is still set, so callers
            // always get a string.
            Console.WriteLine(ex);

			//Can be called with wrong info, not the best case to use exceptions as business logic
			plainText = string.Empty;
			return false;
        }
    }
}
