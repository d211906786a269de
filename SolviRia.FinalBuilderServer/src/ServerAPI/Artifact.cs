/*
 * Value type naming a build artifact by type and value. It serializes to XML with the type as an
 * attribute and the value as element text. Comparer orders artifacts by Value alone using
 * culture-sensitive string.Compare and ignores Type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public struct Artifact
    {
        public class Comparer : IComparer<Artifact>
        {
            public int Compare(Artifact x, Artifact y) { return string.Compare(x.Value, y.Value); }
        }
        [XmlAttribute("Type")]
        public ArtifactType Type { get; set; }

        [XmlText]
        public string Value { get; set; }

        public Artifact(ArtifactType type, string value)
            : this() { Type = type; Value = value; }

        public override string ToString() { return String.Format("{0}: {1}", Type, Value); }
    }

}
