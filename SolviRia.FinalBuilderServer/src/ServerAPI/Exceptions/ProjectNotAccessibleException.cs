using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ServerAPI.Exceptions
{
  /// <summary>
  /// Exception Throwing if a project is not accessible.
  /// </summary>
  [DoNotObfuscateType]
  [System.Serializable]
  public class ProjectNotAccessibleException : System.ApplicationException
  {
    /// <summary>
    /// Creates and initializes a new instance of the
    /// ProjectNotAccessibleException class.
    /// </summary>
    public ProjectNotAccessibleException() : base("The requested project is not accessible.") {}

    /// <summary>
    /// Creates and initializes a new instance of the
    /// ProjectNotAccessibleException class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    public ProjectNotAccessibleException(string message) : base(message) {}
		
    /// <summary>
    /// Keeps the underlying failure as the inner exception.
    /// </summary>
    public ProjectNotAccessibleException(string message, System.Exception inner) : base(message, inner){}
    /// <summary>
    /// Deserialization constructor, needed to rebuild this Serializable exception from serialized
    /// data, for example across remoting.
    /// </summary>
    protected ProjectNotAccessibleException(SerializationInfo info, StreamingContext context) : base (info, context){}
  }
}
