using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// The environment of a user's token, which can be changed and then passed to
    /// CreateProcessAsUser as a Unicode block.
    /// </summary>
    internal class EnvironmentBlock
    {
        // Names compare case-insensitively and the block is written sorted, as Windows expects.
        private readonly SortedDictionary<string, string> _variables = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public EnvironmentBlock(IntPtr token)
        {
            IntPtr block;
            if (!NativeMethods.CreateEnvironmentBlock(out block, token, false))
                throw ProcessException.FromLastError("Could not create the environment block of the user");
            try
            {
                // The block is a list of "name=value\0" strings closed by an empty string.
                IntPtr entry = block;
                string text;
                while ((text = Marshal.PtrToStringUni(entry)).Length > 0)
                {
                    // Names may begin with '=' (per-drive directories), so look for '=' after it.
                    int split = text.IndexOf('=', 1);
                    if (split > 0)
                        _variables[text.Substring(0, split)] = text.Substring(split + 1);
                    entry = new IntPtr(entry.ToInt64() + (text.Length + 1) * 2);
                }
            }
            finally
            {
                NativeMethods.DestroyEnvironmentBlock(block);
            }
        }

        public void SetEnvironmentVariable(string name, string value)
        {
            _variables[name] = value;
        }

        /// <summary>
        /// The variables as a CREATE_UNICODE_ENVIRONMENT block.
        /// </summary>
        public char[] GetBlock()
        {
            var block = new StringBuilder();
            foreach (var pair in _variables)
                block.Append(pair.Key).Append('=').Append(pair.Value).Append('\0');
            block.Append('\0');
            return block.ToString().ToCharArray();
        }
    }
}
