/*
 * Holds an email template's name, subject and body, copies it with Clone, and reports whether the
 * body looks like HTML.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Mail
{
	[Serializable, XmlRoot("EmailTemplate")]
	public class MailTemplate : ICloneable
	{
		/// <summary>
		/// Matches an &lt;html&gt; tag followed anywhere later by &lt;/html&gt;, in any letter case
		/// and across line breaks; the match does not have to cover the whole body.
		/// </summary>
		private static readonly Regex _isHtmlRegex = new Regex(@"<html>.*</html>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);

		public MailTemplate(string name, string messageSubject, string messageBody)
		{
			Name = name;
			MessageSubject = messageSubject;
			MessageBody = messageBody;
		}

		public MailTemplate()
		{ }

		public string Name { get; set; }

		public string MessageBody { get; set; }

		public string MessageSubject { get; set; }

		internal bool IsHtml
		{
			get
			{
				if(String.IsNullOrEmpty(MessageBody))
				{
					return false;
				}

				return _isHtmlRegex.Match(MessageBody).Success;
			}
		}

		public object Clone()
		{
			return new MailTemplate {MessageBody = MessageBody, MessageSubject = MessageSubject, Name = Name};
		}
	}
}
