/*
 * Holds one unit test action's identifier, name, pass, fail and not-run counts and total duration,
 * all serialized as XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
  [Serializable]
  public class FBUnitTestSummary
  {
    public FBUnitTestSummary()
    {
    }

    [XmlAttribute]
    public string ActionID {get;set;}

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public int TotalPassed { get; set; }

    [XmlAttribute]
    public int TotalFailed { get; set; }

    [XmlAttribute]
    public int TotalNotRun { get; set; }

    [XmlAttribute]
    public long TotalDuration { get; set; }
  }
}
