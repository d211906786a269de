/*
 * Wraps a Rijndael cipher set to 256-bit keys and 256-bit blocks in CBC mode with PKCS7 padding,
 * and encrypts or decrypts a whole byte array in one call. The key is either supplied or generated
 * at construction. Each encryption draws a fresh IV, which the caller must keep and pass back for
 * decryption. Disposing clears the cipher.
 */
using System;
using System.Security.Cryptography;

namespace SolviRia.FinalBuilderServer.Management
{
    internal class AESWrapper : IDisposable
    {
        private readonly RijndaelManaged _Cipher;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cipher is cleared only on an explicit Dispose; the finalizer passes false and leaves
        /// it alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                _Cipher.Clear();
        }

        ~AESWrapper()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Rijndael accepts only 16, 24 or 32-byte keys, and setting Key to any other length
        /// throws.
        /// </summary>
        internal AESWrapper(byte[] Key)
        {
            _Cipher = CreateCipher();

            _Cipher.Key = Key;
        }

        internal AESWrapper()
        {
            _Cipher = CreateCipher();
            _Cipher.GenerateKey();
        }

        /// <summary>
        /// A new IV is generated on every call and stays on the cipher, so IVAsBase64String shows
        /// the IV of the last encryption.
        /// </summary>
        internal byte[] PerformEncryption(byte[] PlainText, out byte[] IV)
        {
            _Cipher.GenerateIV();
            IV = _Cipher.IV;
            using (ICryptoTransform encryptor = _Cipher.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(PlainText, 0, PlainText.Length);
            }
        }

        /// <summary>
        /// The IV must be the one returned by the matching encryption; a wrong key or IV usually
        /// makes PKCS7 unpadding throw a CryptographicException.
        /// </summary>
        internal byte[] PerformDecryption(byte[] EncryptedText, byte[] IV)
        {

            _Cipher.IV = IV;
            using (ICryptoTransform decryptor = _Cipher.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(EncryptedText, 0, EncryptedText.Length);
            }
        }

        internal byte[] Key
        {
            get { return _Cipher.Key; }
        }

        internal string KeyAsBase64String
        {
            get { return Convert.ToBase64String(_Cipher.Key); }
        }

        internal string IVAsBase64String
        {
            get { return Convert.ToBase64String(_Cipher.IV); }
        }

        private static RijndaelManaged CreateCipher()
        {
            return new RijndaelManaged
                               {
                                   KeySize = 256,
                                   BlockSize = 256,
                                   Mode = CipherMode.CBC,
                                   Padding = PaddingMode.PKCS7
                               };
        }
    }
}
