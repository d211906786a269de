using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class VariablePrompt : SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject.BaseUpdateable, ICloneable
    {
        /// <summary>
        /// Prompt Type. Determines what can and should be set in Values.
        /// </summary>
        public VariablePromptType PromptType { get; set; }

        /// <summary>
        /// Values. Format depends on PromptType.
        /// </summary>
        public string Values { get; set; }

        public VariablePrompt(VariablePromptType type)
        {
            this.PromptType = type;
        }

        /// <summary>
        /// Leaves PromptType at its default value.
        /// </summary>
        public VariablePrompt()
        {
        }

        /// <summary>
        /// Builds a new instance with the same type and values. Values is a string, so nothing
        /// mutable is shared with the original.
        /// </summary>
        public object Clone()
        {
            return new VariablePrompt(this.PromptType)
            {
                Values = this.Values
            };
        }
    }
}
