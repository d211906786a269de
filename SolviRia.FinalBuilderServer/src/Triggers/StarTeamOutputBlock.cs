/*
 * Parses one file section of StarTeam history output. It takes the file name from the section and
 * passes the section to StarTeamRevisionParser, which yields one revision per entry with the path
 * given as folder/file. The file pattern comes from StarTeamLocale for the given culture and is
 * cached in a static field shared by all instances. The pattern is rebuilt only when a different
 * culture object arrives.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Triggers
{
	internal class StarTeamOutputBlock
	{
		private static Regex File_Expression;
		private static CultureInfo _culture;

		protected string Block { get; private set; }
		public string Folder { get; private set; }
		public StarTeamRevisionBlock[] Revisions { get; set; }

		public StarTeamOutputBlock(string block, string folder, CultureInfo culture)
		{
			//Hack because we need to have a way to pass this on to a bunch of other objects.
			Build.Triggers.StarTeamLocale.Culture = culture;
			// CultureInfo is compared by reference here. The static culture is updated after the
			// check, so the next instance compares against this one.
			if (File_Expression == null || _culture != culture)
			{
				File_Expression = new Regex(Build.Triggers.StarTeamLocale.File_Expression,
					RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
			}
			_culture = culture;
			
			Block = block;
			Folder = folder;

			Revisions = ParseBlock(block);
		}

		private StarTeamRevisionBlock[] ParseBlock(string block)
		{
			var fileMatch = File_Expression.Match(block);
			if (!fileMatch.Success)
			{
				throw new InvalidDataException("The input data is not in the expected format for a StarTeam output block. Input data: " + block);
			}
			string file = fileMatch.Groups["file"].Value;

			var revisionParser = new StarTeamRevisionParser(_culture);
			StarTeamRevisionBlock[] revisions = revisionParser.ParseBlock(block, string.Format("{0}/{1}", Folder, file));
			var result = new List<StarTeamRevisionBlock>();
			foreach (var starTeamRevisionBlock in revisions)
			{
				result.Add(starTeamRevisionBlock);
			}
			return result.ToArray();
		}
	}
}
