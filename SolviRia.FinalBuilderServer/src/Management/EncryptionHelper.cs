/*
 * Holds helpers for string encryption, hashing, Base64 and RSA signatures. Encryption has two
 * layers. A key string, itself encrypted, is first decrypted with a fixed inner key into key text,
 * and the UTF-16 bytes of that text key the cipher for the data. Encrypted values and key strings
 * share one format: Base64 ciphertext, a space, then the Base64 IV. The overloads without a key
 * use a built-in key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Security.Authentication;
using System.Security;

namespace SolviRia.FinalBuilderServer.Management
{
    internal static class EncryptionHelper
    {
        /// <summary>
        /// Uses the built-in key string, the same one DecryptPlainString and DecryptSecureString
        /// use when given no key.
        /// </summary>
        internal static string EncryptString(string decryptedString)
        {
            return EncryptString(decryptedString,
                                 "ENCRYPTED_KEY_PLACEHOLDER IV_PLACEHOLDER");
        }

        internal static string EncryptString(string decryptedString, string encryptedKey)
        {
            // Null or empty input returns an empty string, and DecryptBytes turns an empty string
            // back into an empty byte array.
            if (string.IsNullOrEmpty(decryptedString))
                return string.Empty;

            // Text is encoded as UTF-16, and the decrypt methods decode with the same encoding.
            byte[] plainText = Encoding.Unicode.GetBytes(decryptedString);
            byte[] encryptedText = null;
            byte[] IV; //data is encrypted with a random Initialization Vector (IV)

            // The decrypted key text becomes the cipher key as UTF-16 bytes, so it must be 8, 12
            // or 16 characters long to give a 16, 24 or 32-byte key.
            using (var encryptor = new AESWrapper(Encoding.Unicode.GetBytes(DecryptKey(encryptedKey))))
            {
                encryptedText = encryptor.PerformEncryption(plainText, out IV);
            }

            // With 256-bit blocks the IV is 32 bytes, so its Base64 part after the space is always
            // 44 characters.
            return string.Format("{0} {1}",
                                 Convert.ToBase64String(encryptedText),
                                 Convert.ToBase64String(IV));
        }

        /// <summary>
        /// Removes the outer layer from a key string: splits it on a space, decodes both parts and
        /// decrypts them with the fixed inner key. Anything other than exactly two parts throws
        /// ArgumentException, and invalid Base64 throws FormatException.
        /// </summary>
        private static string DecryptKey(string encryptedKey)
        {
            string[] components = encryptedKey.Split(' ');
            if (components.Length != 2)
                throw new ArgumentException("Argument encryptedKey must contain two space-delimited components.");

            byte[] encryptedText = Convert.FromBase64String(components[0]);
            byte[] IV = Convert.FromBase64String(components[1]);

            byte[] decryptedText = null;
            using (var decryptor = new AESWrapper(Encoding.Unicode.GetBytes("PLACEHOLDER_KEY_")))
            {
                decryptedText = decryptor.PerformDecryption(encryptedText, IV);
            }

            return Encoding.Unicode.GetString(decryptedText);
        }

        /// <summary>
        /// Mirrors EncryptString: empty input gives an empty array, and the key string is first
        /// unwrapped through DecryptKey.
        /// </summary>
        private static byte[] DecryptBytes(string encryptedString, string key)
        {
            if (string.IsNullOrEmpty(encryptedString))
                return new byte[0];

            string[] components = encryptedString.Split(' ');
            // A value containing extra spaces splits into more than two parts and is rejected
            // here.
            if (components.Length != 2)
                throw new ArgumentException("EncryptedString is not in the correct format");

            byte[] encryptedText = Convert.FromBase64String(components[0]);
            byte[] IV = Convert.FromBase64String(components[1]);

            using (var decryptor = new AESWrapper(Encoding.Unicode.GetBytes(DecryptKey(key))))
            {
                return decryptor.PerformDecryption(encryptedText, IV);
            }
        }

        private static byte[] DecryptBytes(string encryptedString)
        {
            return DecryptBytes(encryptedString,
                "ENCRYPTED_KEY_PLACEHOLDER IV_PLACEHOLDER");
        }

        /// <summary>
        /// Builds the SecureString one character at a time, then zeroes the intermediate byte and
        /// char arrays so the plaintext does not stay in ordinary arrays.
        /// </summary>
        internal static SecureString DecryptSecureString(string EncryptedString)
        {
            byte[] plainTextBytes = DecryptBytes(EncryptedString);
            char[] chars = Encoding.Unicode.GetChars(plainTextBytes);
            System.Array.Clear(plainTextBytes, 0, plainTextBytes.Length);
            SecureString result = new SecureString();
            foreach (char c in chars)
            {
                result.AppendChar(c);
            }
            System.Array.Clear(chars, 0, chars.Length);
            return result;
        }

        internal static string DecryptPlainString(string EncryptedString)
        {
            byte[] plainTextBytes = DecryptBytes(EncryptedString);
            return Encoding.Unicode.GetString(plainTextBytes);
        }

        internal static string DecryptPlainString(string encryptedString, string key)
        {
            byte[] plainTextBytes = DecryptBytes(encryptedString, key);
            return Encoding.Unicode.GetString(plainTextBytes);
        }

        /// <summary>
        /// Hashes the UTF-16 bytes with MD5 and writes each byte as two uppercase hex digits,
        /// separated by colons; 16 bytes give 47 characters, shaped like 0A:1B:...
        /// </summary>
        internal static string GetHash(string data)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(data);
            byte[] hashBytes;
            using (var hash = new MD5CryptoServiceProvider())
            {
                hashBytes = hash.ComputeHash(bytes);
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Argument 1 is the separator, which is empty before the first byte and a colon
                // before every later one.
                sb.AppendFormat("{1}{0:X2}", hashBytes[i], i == 0 ? string.Empty : ":");
            }
            return sb.ToString();
        }

        internal static string ToBase64String(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        internal static string FromBase64String(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        /// <summary>
        /// Gives the same result as ToBase64String, Base64 of the UTF-8 bytes, which
        /// FromBase64String reverses.
        /// </summary>
        internal static string EncryptCommandArgument(string argument)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(argument));
        }

        /// <summary>
        /// The public key comes as RSA key XML, and the signature is checked against a SHA-1 hash
        /// of data.
        /// </summary>
        internal static bool VerifyRSASignature(byte[] signature, byte[] data, string publicKey)
        {
            using (var verifier = new RSACryptoServiceProvider())
            {
                verifier.FromXmlString(publicKey);
                return verifier.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
            }
        }

        /// <summary>
        /// privateKey must be XML that includes the private parameters, or SignData throws.
        /// </summary>
        internal static byte[] CreateRSASignature(byte[] data, string privateKey)
        {
            using (var verifier = new RSACryptoServiceProvider())
            {
                verifier.FromXmlString(privateKey);
                return verifier.SignData(data, new SHA1CryptoServiceProvider());
            }
        }
    }
}
