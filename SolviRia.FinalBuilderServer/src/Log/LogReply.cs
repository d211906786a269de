/*
 * Decodes a raw reply from the logging service into a value of T. The bytes are checked first for
 * an error marker and then for a busy marker, and each raises its own exception. String replies
 * come back as the decoded UTF-8 text. Any other T is XML-deserialized after control characters
 * are stripped.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Log
{
    class LogReply<T>
    {
        public T Value { get; set; }

        public LogReply(byte[] reply)
        {
            Value = CreateValue(reply);
        }

        /// <summary>
        /// Leaves Value at default(T); no bytes are decoded.
        /// </summary>
        public LogReply()
        {
        }

        private static T CreateValue(byte[] reply)
        {
            string message;
            if (IsError(reply, out message))
            {
                throw new InvalidLogResponseException(string.Format("The response sent back from the logging server was an error. Message: {0}", message));
            }
            if (IsBusy(reply))
            {
                throw new LogServerBusyException("The logging service cannot respond as it is busy.");
            }
            //if we're dealing with strings there is no need to Xml serialize it
            if (typeof(T) == typeof(string))
            {
                // String replies skip control-character stripping and XML, so the text is returned
                // exactly as sent.
                object result = Encoding.UTF8.GetString(reply);
                return (T)result;
            }
            //first we need to pull off any control characters
            string xml = RemoveControlCharacters(Encoding.UTF8.GetString(reply));
            // A reply that is empty, or holds only control characters, yields default(T) instead
            // of a deserialization error.
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }
            //deserialize
            try
            {
                using (StringReader reader = new StringReader(xml))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof (T));
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                throw new InvalidLogResponseException(string.Format("The response sent back from the logging server cannot be deserialized into type '{0}'. Log Response: {1}", typeof(T).Name, xml), e);
            }
        }

        private static string RemoveControlCharacters(string value)
        {
            var build = new StringBuilder();
            foreach (var c in value)
            {
                // Whitespace control characters such as tab, carriage return and line feed are
                // kept, so XML layout survives; every other control character is dropped.
                if (!char.IsControl(c) || char.IsWhiteSpace(c))
                {
                    build.Append(c);
                }
            }
            return build.ToString();
        }

        private static bool IsError(byte[] reply, out string message)
        {
            message = string.Empty;
            // Replies shorter than 8 bytes are never errors. Otherwise the first 8 bytes are
            // matched against "<!ERROR>" ignoring case, so a reply "<!ERROR>Not found" gives the
            // message "Not found".
            if (reply == null || reply.Length < 8)
            {
                return false;
            }
            var errorArea = new byte[8];
            Array.Copy(reply, errorArea, 8);
            if (string.Compare(Encoding.UTF8.GetString(errorArea, 0, 8), "<!ERROR>", true) != 0)
            {
                return false;
            }
            message = Encoding.UTF8.GetString(reply, 8, reply.Length - 8);
            return true;
        }

        private static bool IsBusy(byte[] reply)
        {
            // Same check as IsError, but for the 7-byte "<!BUSY>" prefix; anything after it is
            // ignored.
            if (reply == null || reply.Length < 7)
            {
                return false;
            }
            var errorArea = new byte[7];
            Array.Copy(reply, errorArea, 7);
            return string.Compare(Encoding.UTF8.GetString(errorArea, 0, 7), "<!BUSY>", true) == 0;
        }
    }
}
