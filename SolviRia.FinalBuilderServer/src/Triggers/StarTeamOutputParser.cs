/*
 * Splits raw StarTeam history output into file sections and wraps each one in a
 * StarTeamOutputBlock, together with the folder most recently named in the output. The three line
 * patterns come from StarTeamLocale for the given culture. They are held in static fields shared
 * by all instances and rebuilt when the culture object differs from the one in the static Culture
 * property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SolviRia.FinalBuilderServer.Triggers
{
	internal class StarTeamOutputParser
	{
		private static Regex Block_Start_Pattern;
		private static Regex Block_End_Pattern;
		private static Regex Folder_Pattern;

		public StarTeamOutputBlock[] Blocks { get; set; }
		public static CultureInfo Culture { get; private set; }

		public StarTeamOutputParser(string processOutput, CultureInfo culture)
		{
			//Hack because we need to have a way to pass this on to a bunch of other objects.
			Build.Triggers.StarTeamLocale.Culture = culture;
			if (Block_Start_Pattern == null || (Culture != culture))
			{
				Block_Start_Pattern = new Regex(Build.Triggers.StarTeamLocale.Block_Start_Pattern,
					RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
				Block_End_Pattern = new Regex(Build.Triggers.StarTeamLocale.Block_End_Pattern,
					RegexOptions.Multiline | RegexOptions.Compiled);
				Folder_Pattern = new Regex(Build.Triggers.StarTeamLocale.Folder_Pattern,
					RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
			}
			Culture = culture; 

			Blocks = ParseOutput(processOutput);
		}

		private StarTeamOutputBlock[] ParseOutput(string processOutput)
		{
			var items = new List<StarTeamOutputBlock>();

			// Null or empty output yields no blocks; any other input gives the do-while a non-null
			// first line.
			if (!String.IsNullOrEmpty(processOutput))
			{
				StringReader reader = null;
				StringWriter writer = null;
				try
				{
					reader = new StringReader(processOutput);
					
					string line = reader.ReadLine();
					string currentFolder = null;
					bool parseLines = false;
					do
					{
						// Folder lines are tested first, so they update the current folder and are
						// never copied into a section, even one that is open.
						if (Folder_Pattern.IsMatch(line))
							currentFolder = Folder_Pattern.Match(line).Groups["folder"].Value;
						else if (Block_Start_Pattern.IsMatch(line))
						{
							// A start line opens a new section that includes the start line
							// itself. A second start line before an end line discards the text
							// gathered so far.
							writer = new StringWriter();
							writer.WriteLine(line);
							parseLines = true;
						}
						else if (Block_End_Pattern.IsMatch(line) && parseLines == true)
						{
							// An end line closes the section without being written into it. End
							// lines outside a section are ignored, and so is a section still open
							// when the output ends.
							items.Add(new StarTeamOutputBlock(writer.ToString(), currentFolder, Culture));
							parseLines = false;
						}
						else if (parseLines)
						{
							writer.WriteLine(line);
						}
						line = reader.ReadLine();
					} while (line != null);
				}
				finally
				{
					if (reader != null)
						reader.Close();
					if (writer != null)
						writer.Close();
				}
			}
			return items.ToArray();
		}
	}
}
