using System.Collections;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Triggers.Output
{
  /// <summary>
  /// Base interface for all output's from triggers
  /// </summary>
   
  public interface ITriggerOutput
  {
    /// <summary>
    /// Write output information to a text file
    /// </summary>
    bool WriteToFile(out string filename);
  
    /// <summary>
    /// The name of the trigger that write this output
    /// </summary>
    string TriggerName { get;}

    /// <summary>
    /// A list of messages written by the trigger. Some triggers do not write
    /// any messages so you should check for a count > 0
    /// </summary>
    IList<string> Messages { get; }

    /// <summary>
    /// Append another trigger output with this one
    /// </summary>
    void Append(ITriggerOutput output);
  }
}
