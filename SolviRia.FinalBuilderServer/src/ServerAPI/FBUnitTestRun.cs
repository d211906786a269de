/*
 * Holds the totals and individual results of one unit test run in a form XmlSerializer can write
 * and read. FilterResults picks out the passed or the failed results.
 */
using System;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
  /// <summary>
  /// Contains all information about a single unit test run.  
  /// </summary>
  [Serializable]
  public class FBUnitTestRun
  {
    public FBUnitTestRun()
    {
    }

    [XmlAttribute] 
    public string Name { get; set; }

    [XmlAttribute] 
    public int TotalRun { get; set; }

    [XmlAttribute] 
    public int TotalNotRun { get; set; }

    [XmlAttribute] 
    public int TotalPassed { get; set; }

    [XmlAttribute] 
    public int TotalFailed { get; set; }

    [XmlAttribute] 
    public long TotalDuration { get; set; }

    public FBUnitTestResult[] Results { get; set; }

    /// <summary>
    /// Copies Results into a list and removes each entry whose Result differs from the argument.
    /// For example, true keeps only the passed tests. A null Results throws ArgumentNullException
    /// from the list constructor.
    /// </summary>
    public FBUnitTestResult [] FilterResults(bool result)
    {
      System.Collections.Generic.List <FBUnitTestResult> list = new System.Collections.Generic.List <FBUnitTestResult>(Results);
      list.RemoveAll(r => (r.Result != result));
      return list.ToArray ();
    }
  }
}
