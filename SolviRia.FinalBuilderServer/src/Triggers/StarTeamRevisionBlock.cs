using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// Parses one revision data block of StarTeam history output into a FileModificationItem for
    /// the given file. The compiled expression and culture are static, so every instance shares
    /// them.
    /// </summary>
    internal class StarTeamRevisionBlock
    {
        #region Fields
        /// <summary>
        /// Regular expression for a revision data block.
        /// </summary>
        private static Regex Revision_Expression;
        /// <summary>
        /// The culture whose settings should be used when parsing the data.
        /// </summary>
        private static CultureInfo _culture;
        #endregion
        #region Properties
        /// <summary>
        /// The filename from which this revision was taken.
        /// </summary>
        public string File { get; set; }
        /// <summary>
        /// The date and time when this revision was commited to the repository.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Returns a new FileModificationItem.
        /// </summary>
        public FileModificationItem Item { get; set; }
        #endregion
        #region Constructors
        /// <param name="block">The data block from which to parse the information.</param>
        /// <param name="file">The name of the file to which the data block relates.</param>
        public StarTeamRevisionBlock(string block, string file, CultureInfo culture)
        {
            StarTeamLocale.Culture = culture;
            // The expression is only rebuilt when the culture changes, because StarTeamLocale
            // supplies a culture-specific pattern. Culture is set first so that the pattern read
            // below matches it.
            if ((Revision_Expression == null) || (_culture != culture))
            {
                Revision_Expression  = new Regex( StarTeamLocale.Revision_Expression, RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace );
            }
            _culture = culture;
            File = file;
            Item = ParseRevision( block );
        }
        #endregion
        #region Methods
        private FileModificationItem ParseRevision( string block )
        {
            // The pattern must define the named groups date, user, revision and comment. A group
            // that does not take part in the match yields an empty string.
            Match match = Revision_Expression.Match( block );
            if ( !match.Success )
            {
                // A block that does not match fails the whole parse instead of being skipped. The
                // raw block goes into the message to help diagnosis.
                throw new InvalidDataException( "The input data is not in the expected format for a StarTeam revision block. Input data: " + block );
            }
            // Parsed with the culture passed in. A date text that
            // cannot be read throws FormatException.
            Date = DateTime.Parse( match.Groups["date"].Value, _culture );
            FileModificationItem item = new FileModificationItem( File );
            item.SetAttributeValue( FileModificationItemAttribute.User, match.Groups["user"].Value );
            item.SetAttributeValue( FileModificationItemAttribute.Version, match.Groups["revision"].Value );
            item.SetAttributeValue( FileModificationItemAttribute.Comment, match.Groups["comment"].Value );
            return item;
        }
        #endregion
    }
}
