/*
 * Splits ss.exe history output into blocks and turns each into a VssOutputBlock, with the whole
 * parse run once in the constructor and the results stored in Blocks. A block starts at a line
 * beginning with five asterisks and ends at the next empty line. Its collected text, marker line
 * included, goes to VssOutputBlock.Create along with the supplied culture. Blocks that Create
 * rejects with InvalidDataException are dropped, and a warning is logged only when verbose logging
 * is on.
 */
using System.IO;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Logging;
using System.Text;
using System;
using System.Globalization;
namespace SolviRia.FinalBuilderServer.Triggers
{
    class VssOutputParser
    {
        const string Block_Start = "*****";
        public VssOutputBlock[] Blocks { get; set; }
        public VssOutputParser(string processOutput, CultureInfo culture, bool verboseLogging, ILogger projectLog)
        {
            this.Blocks = ParseOutput(processOutput, culture, verboseLogging, projectLog);
        }
        static VssOutputBlock[] ParseOutput(string processOutput, CultureInfo culture, bool verboseLogging, ILogger projectLog)
        {

            var result = new List<VssOutputBlock>();
            if (!String.IsNullOrEmpty(processOutput))
            {
                StringBuilder currentOutput = null;
                // Two newlines are appended so the last block still meets an empty line and gets
                // emitted when the output has no trailing blank line.
                using (var stringReader = new StringReader(processOutput + Environment.NewLine + Environment.NewLine))
                {
                    // The input is non-empty here, so the first ReadLine never returns null before
                    // the first StartsWith call.
                    var line = stringReader.ReadLine();
                    bool startOfBlock = false;
                    do
                    {
                        if (line.StartsWith(Block_Start))
                        {
                            // A new marker line starts a fresh builder, so an unfinished earlier
                            // block is discarded without being added.
                            currentOutput = new StringBuilder();
                            startOfBlock = true;
                            currentOutput.AppendLine(line);
                        }
                        else if (line.Length == 0 && startOfBlock != false)
                        {
                            try
                            {
                                result.Add(VssOutputBlock.Create(currentOutput.ToString(), culture));
                            }
                            catch (InvalidDataException ex)
                            {
                                if (verboseLogging)
                                {
                                    projectLog.Warning("Visual SourceSafe Trigger", "Unexpected out was received from Visual SourceSafe: " + ex.Message);
                                }
                            }
                            finally
                            {
                                // Resetting in finally means lines after the closing empty line
                                // are ignored until the next marker, whether or not Create
                                // succeeded.
                                startOfBlock = false;
                            }
                        }
                        else if (startOfBlock)
                        {
                            currentOutput.AppendLine(line);
                        }

                        line = stringReader.ReadLine();
                    } while (line != null);
                }
            }
            // Null or empty output yields an empty array, not null.
            return result.ToArray();
        }




    }
}
