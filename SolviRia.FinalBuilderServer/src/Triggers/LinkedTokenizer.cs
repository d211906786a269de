/*
 * Turns a string into a doubly linked chain of tokens, walked from First or searched with Find.
 * Tokenize picks each token's kind from its first character, consumes as far as that kind allows,
 * and appends through Add, which links each token to the tail held in _last. Each call starts a
 * new chain that always ends with an EndOfFile token, so empty text yields just that one token.
 */
using System;

namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// Splits text into a linked list of tokens: runs of letters/digits (Integer when all digits),
    /// runs of spaces, line breaks, runs of one repeated other character (Operator), and a closing
    /// EndOfFile token.
    /// </summary>
    internal class LinkedTokenizer
    {
        private Token _last;

        public Token First { get; private set; }

        public void Tokenize(string text)
        {
            First = _last = null;
            int line = 1;
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                TokenKind kind;
                if (c == '\r' || c == '\n')
                {
                    kind = TokenKind.NewLine;
                    // A "\r\n" pair is one break, so "a\r\nb" gives a, NewLine, b; a lone \r or \n
                    // is a break of its own.
                    i += (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
                }
                else if (Char.IsWhiteSpace(c))
                {
                    kind = TokenKind.Whitespace;
                    // Line breaks also count as whitespace, so stopping at them keeps them in
                    // their own NewLine tokens.
                    while (i < text.Length && Char.IsWhiteSpace(text[i]) && text[i] != '\r' && text[i] != '\n')
                        i++;
                }
                else if (IsWordChar(c))
                {
                    kind = TokenKind.Integer;
                    for (; i < text.Length && IsWordChar(text[i]); i++)
                    {
                        // Any letter or underscore in the run makes it Alphanumeric: "42" stays
                        // Integer, while "4a" and "_1" do not.
                        if (!Char.IsDigit(text[i]))
                            kind = TokenKind.Alphanumeric;
                    }
                }
                else
                {
                    kind = TokenKind.Operator;
                    // Only a repeat of the same character extends the run, so "==" is one token
                    // while "=>" is two.
                    while (i < text.Length && text[i] == c)
                        i++;
                }
                Add(new Token(kind, text.Substring(start, i - start), line));
                if (kind == TokenKind.NewLine)
                    line++;
            }
            Add(new Token(TokenKind.EndOfFile, String.Empty, line));
        }

        /// <summary>
        /// The first token that matches, or null.
        /// </summary>
        public Token Find(Func<Token, bool> match)
        {
            for (var token = First; token != null; token = token.Next)
            {
                if (match(token))
                    return token;
            }
            return null;
        }

        private static bool IsWordChar(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_';
        }

        private void Add(Token token)
        {
            if (_last == null)
                First = token;
            else
            {
                _last.Next = token;
                token.Previous = _last;
            }
            _last = token;
        }
    }
}
