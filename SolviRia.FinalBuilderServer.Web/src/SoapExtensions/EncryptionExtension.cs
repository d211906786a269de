/*
 * Encrypts part of each outgoing SOAP message and decrypts it on the way in, as an ASP.NET SOAP
 * extension. ChainStream keeps the stream the pipeline passed in as requestStream and hands back a
 * fresh MemoryStream as responseStream, so the serializer writes into a buffer that can be
 * rewritten. After serialization, Encrypt replaces the inner XML of the chosen node with DES
 * ciphertext written as space-separated decimal bytes and copies the result to the original
 * stream. Before deserialization, Decrypt runs the reverse path and rewinds the buffer. Initialize
 * must run before ProcessMessage so the modes and target are set.
 */
using System;
using System.Web.Services.Protocols;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

namespace SoapExtensions
{

	/// <summary>
	/// Derives from SoapExtension, so the pipeline calls GetInitializer and Initialize before
	/// ChainStream and ProcessMessage for each message.
	/// </summary>
	public class EncryptionExtension : SoapExtension
	{
		// Set the DES key and IV to your desired values
		static byte[] key = { 11,22,33,44,55,66,77,88 };
		static byte[] IV = { 88,77,66,55,44,33,22,11 };
		//Variables for Streams and Settings
		private Stream requestStream, responseStream = null;
		/// <summary>
		/// Read by Decrypt: only Request and Response cause decryption; any other value copies the
		/// message through unchanged.
		/// </summary>
		private DecryptMode decryptMode;
		/// <summary>
		/// Read by Encrypt in the same way: Request or Response encrypts, any other value passes
		/// the serialized message through.
		/// </summary>
		private EncryptMode encryptMode;
		/// <summary>
		/// Chooses which node's inner XML is transformed: soap:Body, the first child of Body, or
		/// the whole Envelope.
		/// </summary>
		private Target target;

		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			// The attribute instance becomes the initializer object that Initialize later casts
			// back to EncryptionExtensionAttribute to read its settings.
			return attribute;
		}

		public override object GetInitializer(Type serviceType)
		{
			return typeof(EncryptionExtension);
		}

		public override void Initialize(object initializer)
		{
			EncryptionExtensionAttribute attribute = (EncryptionExtensionAttribute) initializer;
			decryptMode = attribute.Decrypt;
			encryptMode = attribute.Encrypt;
			target = attribute.Target;
		}

		public override Stream ChainStream(Stream stream)
		{
			// requestStream keeps the pipeline's own stream and responseStream is the buffer
			// handed onward; both names are used in both directions.
			requestStream = stream;
			responseStream = new MemoryStream();
			return responseStream;
		}

		public override void ProcessMessage(SoapMessage message)
		{
			switch (message.Stage)
			{
				case SoapMessageStage.BeforeSerialize:
					break;
				// By now the serializer has written the whole message into responseStream, so it
				// can be transformed and forwarded; errors are written to the console and
				// rethrown.
				case SoapMessageStage.AfterSerialize:
					try
					{
						Encrypt();
					}
					catch(Exception ex)
					{
						Console.WriteLine("Cannot encrypt soap message");
						Console.WriteLine(ex.Message);
						throw;
					}
					break;
				// Errors during decryption are written to the console and are not rethrown, unlike
				// the encryption branch.
				case SoapMessageStage.BeforeDeserialize:
					try
					{
						Decrypt();
					}
					catch(Exception ex)
					{
						Console.WriteLine("Cannot decrypt soap message");
						Console.WriteLine(ex.Message);
					}
					break;
				case SoapMessageStage.AfterDeserialize:
					break;
				default:
					throw new Exception("Invalid soap message stage");
			}
		}

		private void Decrypt()
		{
			if (decryptMode == DecryptMode.Request || decryptMode == DecryptMode.Response)
			{
				// The incoming data is buffered first because DecryptSoap seeks back to position
				// 0.
				MemoryStream inputStream = new MemoryStream();
				CopyStream(requestStream, inputStream);
				inputStream = DecryptSoap(inputStream);
				CopyStream(inputStream, responseStream);
			}
			else
			{
				CopyStream(requestStream, responseStream);
			}
			// Rewinds so the deserializer reads the rebuilt message from its start.
			responseStream.Position = 0;
		}
        
		public MemoryStream DecryptSoap(Stream streamToDecrypt)
		{
			streamToDecrypt.Position = 0;
            
			XmlTextReader reader = new XmlTextReader(streamToDecrypt);
			// With no resolver, external resources named in the document are not fetched while
			// loading.
			reader.XmlResolver = null;
			XmlDocument doc = new XmlDocument();
			doc.Load(reader);
			XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
			manager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
			
			// The envelope is searched anywhere in the document; with no SOAP 1.1 envelope, node
			// is null and the next dereference throws.
			XmlNode node = doc.SelectSingleNode("//soap:Envelope", manager);
			switch (target)
			{
				case Target.Body:
					node = node.SelectSingleNode("soap:Body", manager);
					break;
				case Target.Method:
					node = node.SelectSingleNode("soap:Body", manager).FirstChild;
					break;
				case Target.Envelope:
					break;
			}
			
			// The decimal text is turned back into ciphertext bytes, decrypted, and decoded as
			// UTF-8 to restore the original inner XML.
			byte[] decrypted = Decrypt(node.InnerXml);
			string decryptedString = Encoding.UTF8.GetString(decrypted);
			node.InnerXml = decryptedString;

			MemoryStream outputStream = new MemoryStream();
			doc.Save(outputStream);
			outputStream.Position = 0;
			return outputStream;
		}

		private byte[] Decrypt(string stringToDecrypt)
		{
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			byte[] input = CovertStringToByteArray(stringToDecrypt);
              
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, IV), CryptoStreamMode.Write);
			cs.Write(input, 0, input.Length);
			// FlushFinalBlock processes the last block and strips the padding; without it the
			// final plaintext bytes would be missing from ms.
			cs.FlushFinalBlock();
			return ms.ToArray();
		}

		private void Encrypt()
		{
			// Rewinds because the serializer leaves the buffer positioned at its end.
			responseStream.Position = 0;
            
			if (encryptMode == EncryptMode.Request || encryptMode == EncryptMode.Response)
			{
				// responseStream now refers to the rewritten message, already positioned at 0,
				// which is then copied out.
				responseStream = EncryptSoap(responseStream);
			}
            
			CopyStream(responseStream, requestStream);
		}
        
		public MemoryStream EncryptSoap(Stream streamToEncrypt)
		{
			streamToEncrypt.Position = 0;

			XmlTextReader reader = new XmlTextReader(streamToEncrypt);
			reader.XmlResolver = null;
			XmlDocument doc = new XmlDocument();
			doc.Load(reader);
			XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
			manager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
			XmlNode node = doc.SelectSingleNode("//soap:Envelope", manager);
			switch (target)
			{
				case Target.Body:
					node = node.SelectSingleNode("soap:Body", manager);
					break;
				case Target.Method:
					node = node.SelectSingleNode("soap:Body", manager).FirstChild;
					break;
				case Target.Envelope:
					break;
			}
			// Example: a 10-byte UTF-8 inner XML pads to 16 ciphertext bytes, which become sixteen
			// decimal numbers joined by single spaces.
			byte[] encrypted = Encrypt(node.InnerXml);
			string encryptedString = CovertByteArrayToString(encrypted);
			node.InnerXml = encryptedString.ToString();
			MemoryStream outputStream = new MemoryStream();
			doc.Save(outputStream);
			outputStream.Position = 0;
			return outputStream;
		}

		private byte[] Encrypt(string stringToEncrypt)
		{
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			byte[] input = Encoding.UTF8.GetBytes(stringToEncrypt);
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, IV), CryptoStreamMode.Write);
			cs.Write(input, 0, input.Length);
			cs.FlushFinalBlock();
			return ms.ToArray();
		}
        
		#region utility methods

		/// <summary>
		/// Inverse of CovertByteArrayToString: "12 200 7" gives {12, 200, 7}. An empty string or a
		/// token outside 0–255 makes byte.Parse throw.
		/// </summary>
		private static byte[] CovertStringToByteArray(string s)
		{
			char [] sep= { ' '};
			string[] split = s.Split(sep);
			byte [] ret = new byte[split.Length];
			for (int i=0; i<ret.Length; i++)
			{
				ret[i] = byte.Parse(split[i]);
			}
			return ret;
		}

		/// <summary>
		/// Writes each byte in decimal with a space after all but the last, so {12, 200, 7} becomes
		/// "12 200 7"; an empty array gives an empty string.
		/// </summary>
		private static string CovertByteArrayToString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
			{
				if (i == bytes.Length - 1)
				{
					sb.Append(bytes[i]);
				}
				else
				{
					sb.Append(string.Format("{0} ", bytes[i]));
				}
			}
			return sb.ToString();
		}
        
		/// <summary>
		/// Copies text from the current position of from; WriteLine adds a line terminator after
		/// the content. The reader and writer are left undisposed because disposing them would also
		/// close the wrapped streams.
		/// </summary>
		private static void CopyStream(Stream from, Stream to)
		{
			TextReader reader = new StreamReader(from);
			TextWriter writer = new StreamWriter(to);
			writer.WriteLine(reader.ReadToEnd());
			writer.Flush();
		}
		#endregion


	}
}
