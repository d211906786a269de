/*
 * Describes one variable (its name, comment, default value, and persistent, macro and environment
 * flags) and sorts by name. The full constructor sets every field except MakeEnvironment, which
 * stays false until set.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class VariableInformation : IComparable<VariableInformation>
    {
        public VariableInformation() { }

        public VariableInformation(string Name, string Comment, string DefaultValue, bool IsPersistent, bool IsMacro)
        {
            this.Name = Name;
            this.Comment = Comment;
            this.DefaultValue = DefaultValue;
            this.IsPersistent = IsPersistent;
            this.IsMacro = IsMacro;
        }

        public string DefaultValue { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public bool MakeEnvironment { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsMacro { get; set; }

        public override string ToString()
        {
            return Name;
        }

        #region IComparable<VariableInformation> Members

        /// <summary>
        /// A null other sorts before this one. Otherwise the order is string.CompareTo on Name,
        /// which is culture-sensitive, and a null Name on this instance throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(VariableInformation other)
        {
            if (other == null)
            {
                return 1;
            }
            return Name.CompareTo(other.Name);
        }

        #endregion
    };
}
