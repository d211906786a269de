/*
 * Holds the outcome of one unit test for XML serialization: name, timing, whether it ran and
 * whether it passed, and any message and stack trace.
 */
using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
  [Serializable]
  public class FBUnitTestResult
  {
    public FBUnitTestResult()
    {
    }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public long Time { get; set; }

    [XmlAttribute]
    public DateTime StartTime { get; set; }

    [XmlAttribute]
    public DateTime EndTime { get; set; }

    [XmlAttribute]
    public bool Executed { get; set; }

    [XmlAttribute]
    public bool Result { get; set; }

    /// <summary>
    /// Message and StackTrace have no XmlAttribute, so they are written as child elements.
    /// </summary>
    public string Message { get; set; }

    public string StackTrace { get; set; }
    
  }
}
