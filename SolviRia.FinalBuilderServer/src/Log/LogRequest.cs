/*
 * Builds the text form of a call to the logging service from a function name, a session ID and
 * named parameters. ToString writes the CallFunction and SessionId lines first, then one key=value
 * line per parameter, each ended by the LineFeed separator.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SolviRia.FinalBuilderServer.Log
{
    class LogRequest
    {
        public Guid SessionId { get; set; }

        public string Function { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public LogRequest(Guid sessionId, string function)
        {
            SessionId = sessionId;
            Function = function;
            Parameters = new Dictionary<string, string>();
        }

        public override string ToString()
        {
            var request = new StringBuilder();
            request.AppendFormat("CallFunction={0}{1}", Function, Common.ControlCharacters.LineFeed);
            // An empty session ID, as used when creating a session, is sent as an empty value. Any
            // other ID uses the "B" format, which wraps the GUID in braces.
            request.AppendFormat("SessionId={0}{1}", SessionId == Guid.Empty ? string.Empty : SessionId.ToString("B"), Common.ControlCharacters.LineFeed);

            foreach (KeyValuePair<string, string> pair in Parameters)
            {
                request.AppendFormat("{0}={1}{2}", pair.Key, pair.Value, Common.ControlCharacters.LineFeed);
            }
            return request.ToString();
        }
    }
}
