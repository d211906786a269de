using System;
using System.Globalization;
using System.IO;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    internal class VssRepositoryChangeBlock : VssOutputBlock
    {
        private readonly CultureInfo _culture;


        public VssRepositoryChangeBlock(string block, CultureInfo culture)
        {
            _culture = culture;
            Block = block;

            try
            {
                SourceControlItem = ParseBlock(block);
            }
            catch (Exception innerError)
            {
                throw new InvalidDataException(
                    string.Format(
                        "The input data is not in the expected format for a repository change block. Input data: {0}.",
                        block),
                    innerError
                );
            }
        }

        public override FileModificationItem ParseBlock(string block)
        {
            var path = string.Empty;
            var revision = string.Empty;
            var userName = string.Empty;
            var type = string.Empty;
            var comment = string.Empty;
            var tokenazier = new LinkedTokenizer();
            tokenazier.Tokenize(block);

            // The revision is the first integer token whose Line is 1.
            var token = tokenazier.Find(t => t.Kind == TokenKind.Integer && t.Line == 1);
            revision = token.Value;
            // The user name starts at the first word after "User" and ends at the word before
            // whitespace and "Date".
            token = token.SkipTo(t => t.Kind == TokenKind.Alphanumeric && t.Value == "User")
                .SkipTo(t => t.Kind == TokenKind.Alphanumeric);
            var userNameTokens = token.SelectTo(
                t =>
                ((t.Kind == TokenKind.Alphanumeric) &&
                 t.IsFollowedBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                      p.IsFollowedBy(o => o.Value == "Date")))
                ));
            userName = Token.JoinValues(userNameTokens);

            token = token.SkipTo(t => t.Line == token.Line + 1);
            // A line that starts with "$" holds a path followed by the type as its last word, so
            // "$/Proj/sub created" gives path "$/Proj/sub" and type "created". Otherwise the
            // line's first token is the type and the path stays empty.
            if (token.Value == "$")
            {
                var pathTokens = token.SelectTo(
                    t => t.IsFollowedBy(
                        p => p.Kind == TokenKind.Whitespace &&
                             p.IsFollowedBy(o => o.Kind == TokenKind.Alphanumeric &&
                                                 o.IsFollowedBy(q => q.Kind == TokenKind.NewLine ||
                                                                     q.Kind == TokenKind.EndOfFile))));
                path = Token.JoinValues(pathTokens);
                token = token.SkipTo(
                    p => p.Kind == TokenKind.Alphanumeric && p.IsFollowedBy(
                        q => q.Kind == TokenKind.NewLine || q.Kind == TokenKind.EndOfFile));
            }
            type = token.Value;

            // Anything after the type line is read as the comment, taken from after ": " up to end
            // of input. The null and EndOfFile checks cover blocks that end at the type line.
            token = token.SkipTo(t => t.Line == token.Line + 1);
            if (token != null && token.Kind != TokenKind.EndOfFile)
            {
                token = token.SkipTo(t => t.IsPrecededBy(p => ((p.Kind == TokenKind.Whitespace) &&
                                                                p.IsPrecededBy(o => o.Value == ":"))
                    )
                );
                var commentTokens = token.SelectTo(c => c.Kind == TokenKind.EndOfFile);
                comment = Token.JoinValues(commentTokens);
            }
            var sourceControlItem = new FileModificationItem(path);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Version, revision);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.User, userName);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Type, type);
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Action,
                GetLocalializedActionName(type, _culture));
            sourceControlItem.SetAttributeValue(FileModificationItemAttribute.Comment, comment);
            return sourceControlItem;
        }

        /// <summary>
        /// Same lookup as in the file-change block: empty names pass through, the shared static
        /// resource Culture is set, and the key is the name with spaces removed, in lower case.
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
