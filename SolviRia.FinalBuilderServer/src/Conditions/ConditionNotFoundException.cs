/*
 * Exception raised when a trigger condition cannot be found by name. It keeps that name in
 * ConditionName and carries it through runtime serialization, so a copy rebuilt from a serialized
 * stream still reports which condition was missing. Each message-building constructor puts the
 * condition name at the front of the text.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

#endregion

namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable]
    [DoNotObfuscateType]
    public class ConditionNotFoundException : ApplicationException
    {
        #region public string ConditionName

        /// <summary>
        /// Stays null when the parameterless constructor is used, since nothing else sets it.
        /// </summary>
        private string _conditionName;

        public string ConditionName
        {
            get { return _conditionName; }
            set { _conditionName = value; }
        }

        #endregion // public string ConditionName

        #region public ConditionNotFoundException()

        public ConditionNotFoundException()
        {
        }

        #endregion // public ConditionNotFoundException()

        #region public ConditionNotFoundException(string conditionName)

        /// <summary>
        /// Message example: a name of Nightly gives "Could not find Trigger Condition: Nightly".
        /// </summary>
        public ConditionNotFoundException(string conditionName)
            : base(String.Format("Could not find Trigger Condition: {0}", conditionName))
        {
            ConditionName = conditionName;
        }

        #endregion // public ConditionNotFoundException(string conditionName)

        #region public ConditionNotFoundException(string conditionName, string message)

        /// <summary>
        /// The extra text follows the name after a full stop and a space, so name Nightly with
        /// message Disabled gives "Could not find Trigger Condition: Nightly. Disabled".
        /// </summary>
        public ConditionNotFoundException(string conditionName, string message)
            : base(String.Format("Could not find Trigger Condition: {0}. {1}", conditionName, message))
        {
            ConditionName = conditionName;
        }

        #endregion // public ConditionNotFoundException(string conditionName, string message)

        #region public ConditionNotFoundException(string conditionName, string message, Exception inner)

        public ConditionNotFoundException(string conditionName, string message, Exception inner)
            : base(String.Format("Could not find Trigger Condition: {0}. {1}", conditionName, message), inner)
        {
            ConditionName = conditionName;
        }

        #endregion // public ConditionNotFoundException(string conditionName, string message, Exception inner)

        #region protected ConditionNotFoundException(SerializationInfo info, StreamingContext context)

        /// <summary>
        /// Restores the name from the "ConditionName" entry written by GetObjectData. The two keys
        /// must stay identical, or GetString cannot find the value and deserialization fails.
        /// </summary>
        protected ConditionNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ConditionName = info.GetString("ConditionName");
        }

        #endregion // protected ConditionNotFoundException(SerializationInfo info, StreamingContext context)

        #region public override void GetObjectData(SerializationInfo info, StreamingContext context)

        /// <summary>
        /// Base data is written first so the message and inner exception round-trip, then the name
        /// is added under the key the serialization constructor reads.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ConditionName", ConditionName);
        }

        #endregion // public override void GetObjectData(SerializationInfo info, StreamingContext context)
    }
}
