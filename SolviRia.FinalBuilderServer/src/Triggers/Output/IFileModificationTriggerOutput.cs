using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Triggers.Output
{
  /// <summary>
  /// Interface for trigger outputs that list modified files
  /// </summary>

  public interface IFileModificationTriggerOutput
  {
    /// <summary>
    /// List of modified files
    /// </summary>
    List<FileModificationItem> Items {get; set;}

    /// <summary>
    /// Append another trigger output with this one
    /// </summary>
    void Append(ITriggerOutput output);
  }
}
