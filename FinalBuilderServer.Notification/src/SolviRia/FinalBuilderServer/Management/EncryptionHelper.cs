namespace SolviRia.FinalBuilderServer.Management
{
    using System;
    using System.Security;
    using System.Text;
    using System.Security.Cryptography;

    /// <summary>
    /// A utility class that abstracts the encryption that will happen 
    /// on a lot of values
    /// </summary>
    internal static class EncryptionHelper
    {
        #region Public u2013 Methods
        /// <summary>
        /// Using the internal default encryption key, calls EncryptString with the
        /// specified decrypted string value.  Returns the base64 encoded encrypted
        /// string value.
        /// </summary>
        /// <param name="decryptedString">
        /// The plain text to encrypt.  If this value is null or empty,
        /// an empty string is returned.
        /// </param>
        /// <returns>
        /// The base64 encoded encrypted value.
        /// </returns>
        internal static string EncryptString(string decryptedString)
        {
            return EncryptString(
                decryptedString, 
                "Fp+mJKeMuF+q+QPDFV4LlnJ+/uhCNp5CeZdnwXrbeCGs1W++Qgr0BG6Wmmuj72Q7PtZpnZD5DJetnGGXMpbEVg== HPjEbpPIo2YGNhycQxDS2m8VENh42WD17M1pqYbtzs8=");
        }

        /// <summary>
        /// Uses AES symmetric encryption to encrypt the specified string
        /// using the specified encryption key.
        /// </summary>
        /// <param name="decryptedString">
        /// The plain text to encrypt.  If this value is null or empty,
        /// an empty string is returned.
        /// </param>
        /// <param name="encryptedKey">
        /// An encrypted string that was encrypted by calling
        /// EncryptString without the encryptionKey.  
        /// </param>
        /// <returns>
        /// A base64 encoded string of the encrypted value.
        /// </returns>
        internal static string EncryptString(
            string decryptedString, 
            string encryptedKey)
        {
            if (String.IsNullOrEmpty(decryptedString))
            {
                return string.Empty;
            }

            byte[] plainText = 
                System.Text.Encoding.Unicode.GetBytes(decryptedString);
            byte[] cipherText = null;
            byte[] iv;

            // Use the key to encrypt the speicified string
            using (AESWrapper aes = new AESWrapper(
                System.Text.Encoding.Unicode.GetBytes(
                DecryptKey(encryptedKey))))
            {
                cipherText = aes.PerformEncryption(plainText, out iv);
            }

            // Return the encoded cipher text and iv 
            return string.Format(
                "{0} {1}", 
                Convert.ToBase64String(cipherText), 
                Convert.ToBase64String(iv));
        }

        /// <summary>
        /// Decrypts a string that was encrypted by calling
        /// EncryptString with the encryptionKey parameter
        /// </summary>
        /// <param name="encryptedKey">
        /// The encrypted string of a key that was encrypted by calling
        /// EncryptString without the encryption key parameter.
        /// </param>
        /// <returns>
        /// The plain text value of the key.
        /// </returns>
        private static string DecryptKey(string encryptedKey)
        {
            string[] parts = encryptedKey.Split(' ');
            if (parts.Length != 2)
            {
                throw new ArgumentException(
                    "Argument encryptedKey must contain two " + 
                    "space-delimited components.");
            }

            byte[] cipherText = Convert.FromBase64String(parts[0]);
            byte[] iv = Convert.FromBase64String(parts[1]);
            byte[] plainText = null;

            // Use the default encryption key to decrypt the key
            using (AESWrapper aes = new AESWrapper(
                System.Text.Encoding.Unicode.GetBytes("sG4tW9qLe2Xr7BvN")))
            {
                plainText = aes.PerformDecryption(cipherText, iv);
            }

            // Return the decrypted key
            return System.Text.Encoding.Unicode.GetString(plainText);
        }

        /// <summary>
        /// Decrypts a string that was encrypted with the specified encryption
        /// key.  The string is assumed to be base64 encoded.
        /// </summary>
        /// <param name="encryptedString">
        /// A base64 encoded encrypted string that was encrypted with the
        /// specified key.
        /// </param>
        /// <param name="key">
        /// An encrypted string of an encyrption key that is contained within
        /// the memory for this class.
        /// </param>
        /// <returns>
        /// The plain text decrypted value for the encrypted string.
        /// </returns>
        private static byte[] DecryptBytes(
            string encryptedString,
            string key)
        {
            // The encryptedString must be split into two components:
            //  - Cipher Text
            //  - IV
            if (string.IsNullOrEmpty(encryptedString))
            {
                return new byte[0];
            }

            string[] parts = encryptedString.Split(' ');
            if (parts.Length != 2)
            {
                throw new ArgumentException(
                    "EncryptedString is not in the correct format");
            }

            // Convert both components to byte arrays
            byte[] cipherText = Convert.FromBase64String(parts[0]);
            byte[] iv = Convert.FromBase64String(parts[1]);

            // Use the key to execute the decryption on the specified string
            using (AESWrapper aes = new AESWrapper(
                System.Text.Encoding.Unicode.GetBytes(DecryptKey(key))))
            {
                return aes.PerformDecryption(cipherText, iv);
            }
        }

        /// <summary>
        /// Decrypts a string that was encrypted with the specified encryption
        /// key.  The string is assumed to be base64 encoded.
        /// </summary>
        /// <param name="encryptedString">
        /// A base64 encoded encrypted string that was encrypted with the
        /// specified key.
        /// </param>
        /// <returns>
        /// The plain text decrypted value for the encrypted string.
        /// </returns>
        private static byte[] DecryptBytes(
            string encryptedString)
        {
            return DecryptBytes(
                encryptedString,
                "Fp+mJKeMuF+q+QPDFV4LlnJ+/uhCNp5CeZdnwXrbeCGs1W++Qgr0BG6Wmmuj72Q7PtZpnZD5DJetnGGXMpbEVg== HPjEbpPIo2YGNhycQxDS2m8VENh42WD17M1pqYbtzs8=");
        }
        
        /// <summary>
        /// Decrypts a string that is encrypted and returns a secure string
        /// object.
        /// </summary>
        /// <param name="EncryptedString">
        /// The encrypted string to decrypt
        /// </param>
        /// <returns>
        /// A SecureString object
        /// </returns>
        internal static SecureString DecryptSecureString(string EncryptedString)
        {
            // Get the bytes of the decrypted values
            byte[] decBytes = DecryptBytes(EncryptedString);

            // Convert the bytes to an in-memory string
            char[] decChars = System.Text.Encoding.Unicode.GetChars(decBytes);
            
            // Zero the out the bytes
            Array.Clear(decBytes, 0, decBytes.Length);

            // Create the secure string from the string
            SecureString decSecString = new SecureString();
            foreach (char c in decChars)
            {
                decSecString.AppendChar(c);
            }

            // Zero out the chars array
            Array.Clear(decChars, 0, decChars.Length);
            return decSecString;
        }

        /// <summary>
        /// Decrypts a string that is encrypted and returns as a plain text
        /// string.
        /// </summary>
        /// <param name="EncryptedString">
        /// The encrypted string to decrypt.
        /// </param>
        /// <returns>
        /// A plain text, decrypted string.
        /// </returns>
        internal static string DecryptPlainString(string EncryptedString)
        {
            // Get the bytes of the decrypted values
            byte[] decBytes = DecryptBytes(EncryptedString);

            // Convert the bytes to string
            return System.Text.Encoding.Unicode.GetString(decBytes);
        }

        /// <summary>
        /// Decrypts a string that is encrypted with the specified key
        /// and returns as a plain text string.
        /// </summary>
        /// <param name="encryptedString">
        /// The string to decrypt.
        /// </param>
        /// <param name="key">
        /// The encrypted string
        /// </param>
        /// <returns>
        /// A plain text, decrypted string.
        /// </returns>
        internal static string DecryptPlainString(string encryptedString, string key)
        {
            return System.Text.Encoding.Unicode.GetString(
                DecryptBytes(encryptedString, key));
        }

        /// <summary>
        /// Retrieves a hash of the given string using MD5.
        /// </summary>
        /// <param name="data">
        /// The string to hash.
        /// </param>
        /// <returns>
        /// A colon-delimited hexadecimal string of the hash.
        /// </returns>
        internal static string GetHash(string data)
        {
            byte[] stringBytes = Encoding.Unicode.GetBytes(data);

            byte[] result;
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                result = md5.ComputeHash(stringBytes);
            }

            // Format the hash with colon delimiters
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                string delimiter = i == 0 ? string.Empty : ":";
                builder.AppendFormat("{1}{0:X2}", result[i], delimiter);
            }

            return builder.ToString();
        }

        internal static string ToBase64String(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        internal static string FromBase64String(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        internal static string EncryptCommandArgument(string argument)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(argument));
        }

        internal static bool VerifyRSASignature(byte[] signature, byte[] data, string publicKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                return rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
            }
        }

        internal static byte[] CreateRSASignature(byte[] data, string privateKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                return rsa.SignData(data, new SHA1CryptoServiceProvider());
            }
        }
        #endregion
    }
}
