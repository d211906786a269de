using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls.ProjectVariableEditor
{
  /// <summary>
  ///   EventArgs descendant class which has, as a constructor parameter, a 
  ///   VariableDef instance, which can assign, and get. This class is to 
  ///   be used by any event procedure which needs a single VariableDef
  ///   instance to work with.
  /// </summary>
  public class VariableChangeEventArgs : EventArgs
  {
    /// <summary>
    /// A single variable carried by the variable editor's create, modify and delete events.
    /// </summary>
    private VariableDef _variable;

    public VariableChangeEventArgs(VariableDef variable)
    {
      _variable = variable;
    }

    public VariableDef Variable
    {
      get
      {
        return _variable;
      }
      // Handlers may replace the variable, and the raiser then sees the new value.
      set
      {
        _variable = value;
      }
    }
  }//VariableChangeEventArgs
}
