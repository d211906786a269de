using System;
using System.Collections.Generic;
using System.Text;

namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    /// <summary>
    /// A class that helps build command line arguments that can then be passed to a process.
    /// </summary>
    internal class ArgumentBuilder
    {
        /// <summary>
        /// Keys are the switches and are unique, so adding the same switch twice throws
        /// ArgumentException. Enumeration order is not guaranteed by Dictionary.
        /// </summary>
        private readonly Dictionary<string, string> _arguments;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArgumentBuilder" /> class.
        /// </summary>
        public ArgumentBuilder()
        {
            _arguments = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds an argument to the <see cref="ArgumentBuilder"/>.
        /// </summary>
        /// <param name="argument">The argument to add.</param>
        /// <param name="value">The value to add.</param>
        /// <param name="includeQuotes">If set to <c>true</c> the element is added with quotes.</param>
        public void AddArgument(string argument, string value, bool includeQuotes)
        {
            // Quoting only wraps the value. Quotes already inside the value are not escaped.
            var fmt = includeQuotes ? "\"{0}\"" : "{0}";
            _arguments.Add(argument, string.Format(fmt, value));
        }

        /// <summary>
        /// Adds an argument to the <see cref="ArgumentBuilder"/>.
        /// </summary>
        /// <param name="argument">The argument to add.</param>
        public void AddArgument(string argument)
        {
            // An empty value makes a bare switch in the output, for example "/c".
            _arguments.Add(argument, string.Empty);
        }

        /// <summary>
        /// Converts the arguments into a single command line.
        /// </summary>
        /// <returns>A string representation of the command line.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach(var kv in _arguments)
            {
                // Each switch is written directly against its value with no separator, for example
                // "/p" + "\"C:\\a.fbp\"" gives /p"C:\a.fbp".
                sb.AppendFormat("{0}{1} ", kv.Key, kv.Value);
            }
            // This removes the single trailing space that the loop leaves. An empty builder
            // returns an empty string.
            return sb.ToString().TrimEnd(' ');
        }
    }
}
