using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Serializable]
    [DoNotObfuscateType]
    public class TriggerException : Exception
    {
        /// <summary>
        /// The serialization constructor is needed so the exception can cross remoting or AppDomain
        /// boundaries.
        /// </summary>
        protected TriggerException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public TriggerException( string message )
            : base( message )
        {
        }

        public TriggerException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// This method makes it easier to create a friendly log messages, especially for exceptions with a lot of inner exceptions.
        /// This trims duplicate message from the output. If html formatting is true, it will add <br /> instead of \r\n for line breaks.
        /// </summary>
        /// <param name="htmlFormatting">true for HTML output, false otherwise</param>
        /// <returns>a message string stripping inner exception message data and adding formatting.</returns>
        public string GetFullErrorMessage( bool htmlFormatting )
        {
            string result = string.Empty;
            // Walks the inner-exception chain from outermost to innermost. A message already
            // contained in the text so far is skipped, so nested wrappers that repeat a message
            // print it once.
            for(Exception ex = this; ex != null; ex = ex.InnerException)
            {
                if ( result.Contains( ex.Message ) == false )
                {
                    result += ex.Message;
                    if ( htmlFormatting == false )
                    {
                        result += Environment.NewLine;
                    }
                    else
                    {
                        result += "<br />";
                    }
                }
            }
            return result;
        }
    }
}
