using System;
using System.Collections;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
  /// <summary>
  /// Provides details about a single Build Variable's content at a specific build
  /// </summary>
    [Serializable]
    public class BuildVariableValueDef
    {

        /// <summary>
        /// Always holds decoded text: the constructor stores its argument as given, while the Value
        /// setter decodes.
        /// </summary>
        private string _Value;

        /// <summary>
        /// Construct an instance using the specified variable name and value.
        /// </summary>
        /// <param name="name">name of the variable</param>
        /// <param name="value">value of the variable.</param>
        public BuildVariableValueDef(string name, string value)
        {
            Name = name;
            _Value = value;
        }

        /// <summary>
        /// Default constructor, required for XML serialisation. Should not be used by external code.
        /// </summary>
        public BuildVariableValueDef()
        {
        }

        /// <summary>
        /// the name of the build variable.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// The value. When set, the text is decoded from base64 encoded <see cref="System.Text.UTF8Encoding"/>.
        /// </summary>
        [XmlText]
        public string Value
        {
            get { return _Value; }
            set
            {
                // Expects base64 of UTF-8 bytes; for example "SGk=" becomes "Hi". Non-base64 text
                // throws FormatException, and null throws ArgumentNullException.
                _Value = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(value));
            }
        }

        public override string ToString()
        {
            return String.Format("{0} = {1}", Name, _Value);
        }

        /// <summary>
        /// Simple class to sort a list of <see cref="BuildVariableValueDef"/> by their name
        /// </summary>
        public class Comparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                // Nulls and objects of other types sort after real definitions, and two of them
                // compare equal. Names are ordered with culture-sensitive String.Compare.
                BuildVariableValueDef def1 = x as BuildVariableValueDef;
                BuildVariableValueDef def2 = y as BuildVariableValueDef;
                if (def1 == null)
                {
                    if (def2 != null)
                        return 1;
                    else return 0;
                }
                if (def2 == null)
                    return -1;
                return String.Compare(def1.Name, def2.Name);	
            }

            #endregion
        }
    }

}
