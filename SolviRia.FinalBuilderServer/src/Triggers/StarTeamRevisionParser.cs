/*
 * Cuts one file section of StarTeam history into revision entries separated by lines of exactly 28
 * dashes. Each entry's text becomes a StarTeamRevisionBlock for the given file path and culture.
 * Text before the first separator is dropped, and separator lines belong to no entry. The last
 * entry is closed when the input runs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Triggers
{
	internal class StarTeamRevisionParser
	{
		private readonly CultureInfo _culture;

		public StarTeamRevisionParser(CultureInfo culture)
		{
			_culture = culture;
		}

		private static readonly Regex Revision_Start_Pattern = new Regex("^[-]{28,28}$",
			RegexOptions.Multiline | RegexOptions.Compiled);

		public StarTeamRevisionBlock[] ParseBlock(string starTeamOutputBlock, string file)
		{
			var output = new List<StarTeamRevisionBlock>();

			if (!String.IsNullOrEmpty(starTeamOutputBlock))
			{
				StringReader reader = null;
				StringWriter writer = null;
				try
				{
					reader = new StringReader(starTeamOutputBlock);
					string line = reader.ReadLine();
					var blockwasFoundToBeAdded = false;
					do
					{
						if (Revision_Start_Pattern.IsMatch(line) && !blockwasFoundToBeAdded)
						{
							writer = new StringWriter();
							blockwasFoundToBeAdded = true;
						}
						else
						{
							if (Revision_Start_Pattern.IsMatch(line))
							{
								if (blockwasFoundToBeAdded)
								{
									output.Add(new StarTeamRevisionBlock(writer.ToString(), file, _culture));
									blockwasFoundToBeAdded = false;
									// continue skips the ReadLine, so this separator is read again
									// with the flag cleared and opens the next entry. For example,
									// lines "hdr", dashes, "A", dashes, "B" give the entries "A"
									// and "B".
									continue;
								}
							}
							if (blockwasFoundToBeAdded)
							{
								writer.WriteLine(line);
							}
						}
						line = reader.ReadLine();
					} while (line != null);
					if (blockwasFoundToBeAdded && writer != null)
					{
						output.Add(new StarTeamRevisionBlock(writer.ToString(), file, _culture));
						blockwasFoundToBeAdded = false;
					}
				}
				finally
				{
					if (reader != null)
						reader.Close();
					if (writer != null)
						writer.Close();
				}
			}
			return output.ToArray();
		}
	}
}
