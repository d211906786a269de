/*
 * Empty data contract with no members, serializable as a WCF fault detail.
 */
using System.Runtime.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Remoting
{
  [DataContract]
  public class LicenseFault
  {
  }
}
