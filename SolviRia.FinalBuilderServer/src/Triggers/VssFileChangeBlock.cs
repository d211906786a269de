/*
 * Parses one block of a version-control history report that describes a change to a single file,
 * and turns it into a FileModificationItem holding the path, version, user, change type, localized
 * action and comment. The constructor stores the culture and the raw block, then parses at once,
 * so _culture has to be set before parsing. ParseBlock uses a regex test to choose between the
 * check-in grammar and the repository-change grammar. It rewraps any parse failure as an
 * InvalidDataException that carries the block text. Both grammars walk a linked token list with
 * SkipTo, SelectTo and neighbour tests, anchoring on literal markers such as "*****", "Date", "$"
 * and "Comment".
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    internal class VssFileChangeBlock : VssOutputBlock
    {
        /// <summary>
        /// Matches when a line starting with "Checked in" comes after at least three earlier lines.
        /// Multiline lets ^ and $ match at every line, and \s+ also consumes blank lines between
        /// them.
        /// </summary>
        private static readonly Regex IsCheckIn_Expression = new Regex(
            "^.*$\\s+" +
            "^.*$\\s+" +
            "^.*$\\s+" +
            "^(Checked\\sin).*$",
            RegexOptions.Compiled |
            RegexOptions.Multiline);
        /// <summary>
        /// Culture for the action-name resource lookup; ParseBlock reads it, so the constructor
        /// assigns it before parsing.
        /// </summary>
        private readonly CultureInfo _culture;

        public VssFileChangeBlock(string block, CultureInfo culture)
        {
            _culture = culture;
            Block = block;
            SourceControlItem = ParseBlock(block);
        }

        public override FileModificationItem ParseBlock(string block)
        {
            FileModificationItem result;

            // Blocks with a "Checked in" line use the grammar built around the "*****" header; any
            // other block is parsed as a repository change such as an add, delete, share or
            // rename.
            if (IsCheckIn_Expression.Match(block).Success)
            {
                // Both branches rewrap any tokenizer or navigation failure, so callers get a
                // single exception type that includes the offending block text.
                try
                {
                    result = ParseCheckinBlock(block);
                }
                catch (Exception innerError)
                {
                    throw new InvalidDataException(
                        string.Format(
                            "The input data is not in the expected format for a file repository change block. Input data: {0}.",
                            block),
                        innerError
                    );
                }
            }
            else
            {
                try
                {
                    result = ParseRepositoryChangeBlock(block);
                }
                catch (Exception innerError)
                {
                    throw new InvalidDataException(
                        string.Format(
                            "The input data is not in the expected format for a file repository change block. Input data: {0}.",
                            block),
                        innerError
                    );
                }
            }
            return result;
        }

        private FileModificationItem ParseCheckinBlock(string block)
        {
            var tokenazier = new LinkedTokenizer();
            tokenazier.Tokenize(block);
            var fileName = string.Empty;
            var revision = string.Empty;
            var userName = string.Empty;
            var type = string.Empty;
            var comment = string.Empty;
            var path = string.Empty;

            var token = tokenazier.First;
            // The file name starts at the first word and runs to the last word before the
            // whitespace that precedes "*****", so names that contain spaces stay whole.
            token = token.SkipTo(t => t.Kind == TokenKind.Alphanumeric);
            var fileNameTokens = token.SelectTo(
                t => ((t.Kind == TokenKind.Alphanumeric) &&
                      t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                           p.IsFollowedBy(o => o.Value == "*****")))
                    )
                );
            fileName = Token.JoinValues(fileNameTokens, null, true);
            token = token.SkipTo(t => t.Value == "*****");
            // The revision is the first integer on the line after the "*****" marker; the lambda
            // reads token before it is reassigned, so Line + 1 is measured from the marker.
            token = token.SkipTo(t => (t.Line == token.Line + 1) && t.Kind == TokenKind.Integer);
            revision = token.Value;
            // On the next line, skip past the first ":" to the first word; the user name then runs
            // up to the word that comes before whitespace and "Date".
            token = token.SkipTo(t => (t.Line == token.Line + 1) && t.Value == ":")
                .SkipTo(t => t.Kind == TokenKind.Alphanumeric);
            var userTokens = token.SelectTo(
                t => ((t.Kind == TokenKind.Alphanumeric) &&
                      t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                           p.IsFollowedBy(o => o.Value == "Date")))
                    )
                );
            userName = Token.JoinValues(userTokens);
            // The following line holds the action words, which end at the word followed by
            // whitespace and "$". For example, "Checked in $/Proj/src" gives type "Checked in".
            token = token.SkipTo(t => t.Line == token.Line + 1);
            var actionTokens = token.SelectTo(
                t => ((t.Kind == TokenKind.Alphanumeric) &&
                      t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                           p.IsFollowedBy(o => o.Value == "$")))
                    )
                );
            type = Token.JoinValues(actionTokens);
            token = token.SkipTo(t => ((t.Kind == TokenKind.Operator) && (t.Value == "$")));
            // The path runs from "$" to end of input or to the token before "Comment". Newline
            // tokens are dropped so that a path wrapped over several lines joins back into one
            // string.
            var pathTokens = token.SelectTo(t => t.Kind == TokenKind.EndOfFile ||
                                                 t.IsFollowedBy(p => p.Value == "Comment"));
            pathTokens = Token.RemoveAny(pathTokens, t => t.Kind == TokenKind.NewLine);
            path = Token.JoinValues(pathTokens);

            // The comment is optional. The null check covers blocks with no "Comment:" label;
            // otherwise the comment is everything after ": " up to end of input.
            token = token.SkipTo(t => ((t.Value == "Comment") && t.IsFollowedBy(p => p.Value == ":")));
            if (token != null)
            {
                token = token.SkipTo(t => t.IsPrecededBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                                               p.IsPrecededBy(o => o.Value == ":"))
                    )
                );
                var commentTokens = token.SelectTo(c => c.Kind == TokenKind.EndOfFile);
                comment = Token.JoinValues(commentTokens);
            }
            // Example: path "$/Proj/src" with file "a.cs" gives "$/Proj/src/a.cs"; path "$/" gives
            // "$/a.cs" with no doubled slash.
            string fileFullName = path + (path.EndsWith("/") ? string.Empty : "/") + fileName;
            var sourceControlItem = new FileModificationItem(fileFullName);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Version, revision);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Type, type);
            // Type keeps the raw words from the block, while Action holds the culture-specific
            // text looked up from those same words.
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Action,
                GetLocalializedActionName(type, _culture));
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.User, userName);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
            return sourceControlItem;
        }

        /// <summary>
        /// Parses a repository change with no "*****" skip: the revision is the first integer on
        /// the line after the file-name line, and the user name is read the same way as in the
        /// check-in grammar.
        /// </summary>
        private FileModificationItem ParseRepositoryChangeBlock(string block)
        {
            var tokenazier = new LinkedTokenizer();
            tokenazier.Tokenize(block);
            var fileName = string.Empty;
            var revision = string.Empty;
            var userName = string.Empty;
            var type = string.Empty;
            var comment = string.Empty;
            var path = string.Empty;
            var fullPath = string.Empty;

            var token = tokenazier.First;
            token = token.SkipTo(t => t.Kind == TokenKind.Alphanumeric);
            var fileNameTokens = token.SelectTo(
                t => ((t.Kind == TokenKind.Alphanumeric) &&
                      t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                           p.IsFollowedBy(o => o.Value == "*****")))
                    )
                );
            fileName = Token.JoinValues(fileNameTokens);
            token = token.SkipTo(t => (t.Line == token.Line + 1) && t.Kind == TokenKind.Integer);
            revision = token.Value;
            token = token.SkipTo(t => (t.Line == token.Line + 1) && t.Value == ":")
                .SkipTo(t => t.Kind == TokenKind.Alphanumeric);
            var userTokens = token.SelectTo(
                t => ((t.Kind == TokenKind.Alphanumeric) &&
                      t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                           p.IsFollowedBy(o => o.Value == "Date")))
                    )
                );
            userName = Token.JoinValues(userTokens);
            token = token.SkipTo(t => t.Line == token.Line + 1);
            // Searches for "renamed to" starting at the action line. When found, the whole line is
            // kept as the comment and the path is taken from after "renamed to ". For example,
            // "a.cs renamed to b.cs" gives type "renamed", that line as the comment, and path
            // "b.cs".
            var renamedToken = token.SkipTo(t => t.Value == "renamed");
            if ((renamedToken != null) &&
                renamedToken.IsFollowedBy(t => t.Kind == TokenKind.Whitespace &&
                                               t.IsFollowedBy(p => p.Value == "to")))
            {
                type = "renamed";
                var fullPathTokens = token.SelectTo(t => ((t.Kind == TokenKind.NewLine) || (t.Kind == TokenKind.EndOfFile)));
                comment = Token.JoinValues(fullPathTokens);
                token = token.SkipTo(p => p.IsPrecededBy(q => q.Kind == TokenKind.Whitespace &&
                                                              q.IsPrecededBy(r => r.Value == "to" &&
                                                                                  r.IsPrecededBy(s => s.Kind == TokenKind.Whitespace &&
                                                                                                      s.IsPrecededBy(u => u.Value == "renamed")))));
                var renamedFullPathTokens = token.SelectTo(t => ((t.Kind == TokenKind.NewLine) || (t.Kind == TokenKind.EndOfFile)));
                fullPath = Token.JoinValues(renamedFullPathTokens);
            }
            else
            {
                // If the line has more than one token, everything before its last word is the path
                // and the last word is the type. For example, "$/Proj/src added" gives path
                // "$/Proj/src" and type "added". A line with a single token is taken as the type
                // alone, with an empty path.
                if (!token.IsFollowedBy(t => t.Kind == TokenKind.NewLine))
                {
                    var pathTokens =
                        token.SelectTo(
                            t =>
                            t.IsFollowedBy(
                                p =>
                                p.Kind == TokenKind.Whitespace &&
                                p.IsFollowedBy(o => o.Kind == TokenKind.Alphanumeric && o.IsFollowedBy(q => q.Kind == TokenKind.NewLine || q.Kind == TokenKind.EndOfFile))));
                    path = Token.JoinValues(pathTokens);
                    token = token.SkipTo(p => p.Kind == TokenKind.Alphanumeric && p.IsFollowedBy(q => q.Kind == TokenKind.NewLine || q.Kind == TokenKind.EndOfFile));
                }
                type = token.Value;
                // For "shared", in any letter case, the path is used as it is. For other types the
                // file name is appended after a single "/", or the bare file name is used when no
                // path was read.
                if (string.Equals("shared", type, StringComparison.CurrentCultureIgnoreCase))
                {
                    fullPath = path;
                }
                else
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        fullPath = path + (path.EndsWith("/") ? string.Empty : "/") + fileName;
                    }
                    else
                    {
                        fullPath = fileName;
                    }
                }
            }
            var sourceControlItem = new FileModificationItem(fullPath);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Version, revision);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Type, type);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Action,
                GetLocalializedActionName(type, _culture));
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.User, userName);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
            return sourceControlItem;
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it sets the static Culture on the
        /// resource class, which every caller shares, and looks up the key made by removing spaces
        /// and lower-casing, so "Checked in" becomes "checkedin". ResourceManager.GetString returns
        /// null when no such key exists.
        /// </summary>
        private static string GetLocalializedActionName(string name, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            SolviRia.FinalBuilderServer.Build.Triggers.VssTriggerAction.Culture = culture;
            return SolviRia.FinalBuilderServer.Build.Triggers.VssTriggerAction.ResourceManager.GetString(name.Replace(" ", string.Empty).ToLower(), culture);
        }
    }
}
