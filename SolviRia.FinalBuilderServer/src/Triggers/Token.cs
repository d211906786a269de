using System;
using System.Collections.Generic;
using System.Linq;

namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// One token of a <see cref="LinkedTokenizer"/> list, linked to its neighbours. Line numbers
    /// start at 1; a new-line token belongs to the line it ends.
    /// </summary>
    internal class Token
    {
        public Token(TokenKind kind, string value, int line)
        {
            Kind = kind;
            Value = value;
            Line = line;
        }

        public TokenKind Kind { get; private set; }

        public string Value { get; private set; }

        public int Line { get; private set; }

        public Token Previous { get; internal set; }

        public Token Next { get; internal set; }

        /// <summary>
        /// The first token after this one that matches, or null.
        /// </summary>
        public Token SkipTo(Func<Token, bool> match)
        {
            for (var token = Next; token != null; token = token.Next)
            {
                if (match(token))
                    return token;
            }
            return null;
        }

        /// <summary>
        /// This token and those after it, up to and including the first that matches (or to the end).
        /// </summary>
        public List<Token> SelectTo(Func<Token, bool> match)
        {
            var result = new List<Token>();
            for (var token = this; token != null; token = token.Next)
            {
                result.Add(token);
                if (match(token))
                    break;
            }
            return result;
        }

        public bool IsFollowedBy(Func<Token, bool> match)
        {
            return Next != null && match(Next);
        }

        public bool IsPrecededBy(Func<Token, bool> match)
        {
            return Previous != null && match(Previous);
        }

        public static string JoinValues(IEnumerable<Token> tokens)
        {
            return JoinValues(tokens, null, false);
        }

        /// <summary>
        /// Joins the token values with the separator; the result is trimmed unless keepWhitespace is set.
        /// </summary>
        public static string JoinValues(IEnumerable<Token> tokens, string separator, bool keepWhitespace)
        {
            var result = String.Join(separator ?? String.Empty, tokens.Select(t => t.Value).ToArray());
            return keepWhitespace ? result : result.Trim();
        }

        public static List<Token> RemoveAny(IEnumerable<Token> tokens, Func<Token, bool> match)
        {
            return tokens.Where(t => !match(t)).ToList();
        }
    }
}
