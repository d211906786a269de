/*
 * SOAP extension that DES-encrypts part of each outgoing message and decrypts part of each
 * incoming one. The attribute's Target picks the part: the envelope, the body or the body's first
 * child. ChainStream swaps the wire stream for an in-memory buffer. After serialization, Encrypt
 * rewrites the buffered XML and copies it to the wire. Before deserialization, Decrypt copies the
 * wire data, transforms it and leaves the result in the buffer for the framework to read.
 * Ciphertext travels in the XML as space-separated decimal byte values.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;
using System.Xml;
using System.Security.Cryptography;
using System.Text;

namespace SoapExtensions
{
	public class EncryptionExtension : SoapExtension
	{
		private static byte[] key = Encoding.ASCII.GetBytes("KEYPLACE");
		private static byte[] IV = {19, 52, 86, 120, 144, 171, 205, 239 };
		
		private Stream requestStream;
		private Stream responseStream;
		private DecryptMode decryptMode;
		private EncryptMode encryptMode;
		private Target target;


		/// <summary>
		/// The attribute itself becomes the per-method initializer, which Initialize casts back to
		/// read the modes and target.
		/// </summary>
		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return attribute;
		}


		public override object GetInitializer(System.Type serviceType)
		{
			return typeof(EncryptionExtension);
		}


		public override void Initialize(object initializer)
		{
			EncryptionExtensionAttribute attribute = (EncryptionExtensionAttribute)initializer;
			decryptMode = attribute.Decrypt;
			encryptMode = attribute.Encrypt;
			target = attribute.Target;
		}


		/// <summary>
		/// Keeps the framework's stream in requestStream and hands back a fresh buffer. On output
		/// the serializer writes into the buffer; on input Decrypt fills it later.
		/// </summary>
		public override Stream ChainStream(Stream stream)
		{
			this.requestStream = stream;
			this.responseStream = new MemoryStream();
			return this.responseStream;
		}


		public override void ProcessMessage(SoapMessage message)
		{
			switch (message.Stage)
			{
				case SoapMessageStage.AfterSerialize:
				 
					try
					{
						this.Encrypt();
					}
					catch(Exception ex)
					{
						Console.WriteLine("Cannot encrypt soap message");
						Console.WriteLine(ex.Message);
						throw;
					}
					break;
				case SoapMessageStage.BeforeSerialize:
					break;
				case SoapMessageStage.AfterDeserialize:
					break;
				// Unlike encryption, a failure here is logged to the console but not rethrown, so
				// processing goes on.
				case SoapMessageStage.BeforeDeserialize:
					try
					{
						this.Decrypt();
					}
					catch (Exception ex)
					{
						Console.WriteLine("Cannot decrypt soap message");
						Console.WriteLine(ex.Message);
					}
					break;
				default:
					throw new Exception("Invalid soap message stage");
			}
		}


		private void Decrypt()
		{
			// Either Request or Response turns decryption on; any other mode copies the incoming
			// text through unchanged.
			if(decryptMode == DecryptMode.Request || decryptMode == DecryptMode.Response)
			{
				MemoryStream decryptedStream = new MemoryStream();
				EncryptionExtension.CopyStream(requestStream, decryptedStream);
				decryptedStream = this.DecryptSoap(decryptedStream);
				EncryptionExtension.CopyStream(decryptedStream, responseStream);
			}
			else
			{
				EncryptionExtension.CopyStream(requestStream, responseStream);
			}
			
			// Rewinds the buffer so the deserializer reads from the start.
			responseStream.Position = 0;
		}


		/// <summary>
		/// Parses the XML with no external resolver and finds the SOAP envelope. It steps to the
		/// target node and replaces that node's inner XML with the decrypted UTF-8 text, then saves
		/// the document to a new, rewound stream.
		/// </summary>
		public MemoryStream DecryptSoap(Stream streamToDecrypt)
		{
			
			streamToDecrypt.Position=0;
			XmlTextReader reader=new XmlTextReader (streamToDecrypt);
			reader.XmlResolver = null;

			XmlDocument document = new XmlDocument();
			document.Load(reader);

			XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
			nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");

			XmlNode node = document.SelectSingleNode("//soap:Envelope", nsmgr);
			// Body takes the envelope's first child and Method takes that child's first child;
			// Envelope keeps the envelope itself. EncryptSoap makes the same choice, so both ends
			// must agree on Target.
			switch(target)
			{
				case Target.Body:
					node = node.FirstChild;
					break;

				case Target.Method:
					node = node.FirstChild.FirstChild;
					break;

				case Target.Envelope:
					break;


			}
				
			byte[] encryptBytes=this.Decrypt(node.InnerXml);

			string strstrStringEncrypted=System.Text.Encoding.UTF8.GetString(encryptBytes);

			node.InnerXml=strstrStringEncrypted;
			MemoryStream retStream=new MemoryStream ();
			document.Save(retStream);
			retStream.Position=0;
			return retStream;
		}

		/// <summary>
		/// Turns the decimal text back into bytes and runs them through a DES decryptor with the
		/// shared key and IV; FlushFinalBlock processes the last block and strips its padding.
		/// </summary>
		private byte[] Decrypt(string stringToDecrypt)
		{
			
			
			DESCryptoServiceProvider DES=new DESCryptoServiceProvider();
			byte[] inputByteArray=EncryptionExtension.CovertStringToByteArray (stringToDecrypt);
			
			MemoryStream memoryStream=new MemoryStream ();

			CryptoStream cryptoStreamDecrypted=new CryptoStream (memoryStream,DES.CreateDecryptor (key,IV),CryptoStreamMode.Write);
			cryptoStreamDecrypted.Write (inputByteArray ,0,inputByteArray .Length);
			cryptoStreamDecrypted.FlushFinalBlock();

			return memoryStream.ToArray ();
		
		}

		
		/// <summary>
		/// Rewinds the buffer the serializer just filled, swaps in the encrypted copy when a mode
		/// asks for it, then writes the result to the framework's stream.
		/// </summary>
		private void Encrypt()
		{
			this.responseStream.Position = 0;
			if(encryptMode == EncryptMode.Request || encryptMode == EncryptMode.Response)
			{
				this.responseStream = this.EncryptSoap(responseStream);
			}

			EncryptionExtension.CopyStream(responseStream, requestStream);
		}

		public MemoryStream EncryptSoap(Stream streamToEncrypt)
		{
			streamToEncrypt.Position=0;
			XmlTextReader reader=new XmlTextReader (streamToEncrypt);
			reader.XmlResolver = null;

			XmlDocument document = new XmlDocument();
			document.Load(reader);

			XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
			nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");

			XmlNode node = document.SelectSingleNode("//soap:Envelope", nsmgr);
			switch (target)
			{
				case Target.Body:
					node = node.FirstChild;
					break;

				case Target.Method:
					node = node.FirstChild.FirstChild;
					break;

				case Target.Envelope:
					break;
			}

			byte[] encryptBytes = this.Encrypt(node.InnerXml);
			string encryptedString = EncryptionExtension.CovertByteArrayToString(encryptBytes);
			node.InnerXml = encryptedString.ToString();
			MemoryStream retStream = new MemoryStream();
			document.Save(retStream);
			retStream.Position = 0;
			return retStream;
		}

		/// <summary>
		/// UTF-8 encodes the text and DES-encrypts it; the output is padded to whole 8-byte blocks,
		/// so 10 input bytes give 16.
		/// </summary>
		private byte[] Encrypt(string stringToEncrypt)
		{
			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			byte[] inputByteArray = Encoding.UTF8.GetBytes(stringToEncrypt);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStreamCrypted = new CryptoStream(memoryStream, DES.CreateEncryptor(key, IV), CryptoStreamMode.Write);
			cryptoStreamCrypted.Write(inputByteArray, 0, inputByteArray.Length);
			cryptoStreamCrypted.FlushFinalBlock();

			return memoryStream.ToArray();
		}

		/// <summary>
		/// Inverse of CovertByteArrayToString: "12 0 255" gives the bytes 12, 0 and 255. Any token
		/// that is not a number from 0 to 255 throws, and so does an empty string, which splits
		/// into one empty token.
		/// </summary>
		private static byte[] CovertStringToByteArray(string s)
		{
			char[] sep = { ' ' };
			string[] sx = s.Split(sep);
			byte[] bytes = new byte[sx.Length];
			for(int i=0;i<bytes.Length;i++)
			{
				bytes[i] = Byte.Parse(sx[i]);
			}

			return bytes;
		}

		/// <summary>
		/// Writes each byte in decimal, with one space between values and none after the last. An
		/// empty array gives an empty string.
		/// </summary>
		private static string CovertByteArrayToString(byte[] bytes)
		{
			StringBuilder ret = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				if (i == bytes.Length - 1)
				{	
					ret.Append(bytes[i]);
				}
				else
				{
					ret.Append(string.Format("{0} ",bytes[i]));
				}
			}
			
			return ret.ToString();
		}


		/// <summary>
		/// Reads the whole source as text and writes it with a trailing line break. The writer is
		/// flushed but not closed, leaving the target open and positioned at its end.
		/// </summary>
		private static void CopyStream(Stream from, Stream to)
		{
			TextReader reader = new StreamReader(from);
			TextWriter writer = new StreamWriter(to);
			writer.WriteLine(reader.ReadToEnd());
			writer.Flush();
		}
	}
}
