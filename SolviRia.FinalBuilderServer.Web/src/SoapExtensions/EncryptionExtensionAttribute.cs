/*
 * Marks a web method so that EncryptionExtension runs in its SOAP processing, carrying the encrypt
 * and decrypt modes and the target for that extension to use. Priority defaults to 2 and Target to
 * Body; both modes default to their enum's zero value.
 */
using System;
using System.Web.Services.Protocols;

namespace SoapExtensions
{
	[AttributeUsage(AttributeTargets.Method)]
	public class EncryptionExtensionAttribute : SoapExtensionAttribute
	{
		private int priority = 2;
		private EncryptMode encryptionMode;
		private DecryptMode decryptionMode;
		private Target target = Target.Body;

		public override int Priority
		{
			get { return priority; }
			set { priority = value; }
		}
        
		public override Type ExtensionType
		{
			get { return typeof(EncryptionExtension); }
		}
        
		public EncryptMode Encrypt
		{
			get
			{
				return encryptionMode;
			}
			set
			{
				encryptionMode = value;
			}
		}
        
		public DecryptMode Decrypt
		{
			get
			{
				return decryptionMode;
			}
			set
			{
				decryptionMode = value;
			}
		}
        
		public Target Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}
	}
}
