using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor
{
  /// <summary>
  /// A custom event args class to be used when we are dealing 
  /// with a VariableCollection in event arguments.
  /// </summary>
  public class VariableCollectionEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public VariableCollectionEventArgs()
    {
      // Starts non-null, so if no handler fills it, readers get an empty collection instead of
      // null.
      this.Variables = new VariableCollection();
    }//VariableCollectionEventArgs

    /// <summary>
    /// Exposes VariableCollection instance
    /// </summary>
    public VariableCollection Variables;
  }//VariableCollectionEventArgs
}
