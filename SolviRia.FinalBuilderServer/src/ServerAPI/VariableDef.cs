/*
 * Named build variable with a value, an active flag, an optional prompt and a special-variable
 * type. When SpecialVariable is set, DisplayValue shows the type name instead of the value, and
 * GetRuntimeValue computes the value from the run's start information. Clone makes an independent
 * copy that includes its prompt, while ShallowClone shares the prompt.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class VariableDef : SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject.BaseUpdateable, ICloneable
    {
        public VariableDef()
        {
            // New variables are active by default; the three-argument constructor chains here and
            // then overwrites IsActive.
            this.IsActive = true;
        }

        public VariableDef(string name, string value, bool active)
            : this()
        {
            this.Name = name;
            this.Value = value;
            this.IsActive = active;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool IsActive { get; set; }

        public VariablePrompt Prompt { get; set;}

        public SpecialVariableType SpecialVariable { get; set; }

        public string DisplayValue
        {
            get
            {
                // For example, a BuildStartedBy variable displays as "(BuildStartedBy)" whatever
                // its stored Value is.
                if (SpecialVariable != SpecialVariableType.None)
                    return String.Format("({0})", SpecialVariable);
                else
                    return Value;
            }
        }


        /// <summary>
        /// Retrieves the Value of the variable at runtime. Ususally it should just return the value, however
        ///  some special variables MAY return a different value such as BuildStartedByUser etc.
        ///  Implementers should not use the runInfo parameter without checking that it isn't null first.
        /// </summary>
        public string GetRuntimeValue(SolviRia.FinalBuilderServer.ProjectRunner.ProjectStartInformation runInfo)
        {
            // Only the None and TriggerFileNames cases work with a null runInfo; the other cases
            // read its members.
            switch (SpecialVariable)
            {
                case SpecialVariableType.None:
                    return Value;                
                case SpecialVariableType.BuildStartedBy:
                    return runInfo.Project.CurrentBuildStartedBy;
                case SpecialVariableType.LastBuildFailed:
                    // Returns "True" only when a result exists and is false; a project with no
                    // recorded result gives "False" both here and for LastBuildSucceeded.
                    return (!runInfo.Project.LastRunResult.GetValueOrDefault() && runInfo.Project.LastRunResult != null).ToString();
                case SpecialVariableType.LastBuildSucceeded:
                    return (runInfo.Project.LastRunResult.GetValueOrDefault() && runInfo.Project.LastRunResult != null).ToString();
                case SpecialVariableType.CurrentBuildID:
                    // The doubled braces are escapes, so the id is wrapped in single braces: "{" +
                    // BuildId + "}".
                    return String.Format("{{{0}}}", runInfo.BuildId);
                case SpecialVariableType.TriggerFileNames:
                    ProjectRunner.TriggerStartInformation tsi = runInfo as ProjectRunner.TriggerStartInformation;
                    if (tsi != null && tsi.Output != null)
                        return tsi.Output.ToString();
                    else
                        return String.Empty;
                default:
                    // Any enum value without a case above throws instead of returning a value.
                    throw new ApplicationException("Unknown Special Variable Type : " + this.SpecialVariable);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public ServerAPI.VariableDef ShallowClone()
        {
            // MemberwiseClone shares the Prompt object with the original, unlike Clone, which
            // copies it.
            return (ServerAPI.VariableDef)this.MemberwiseClone();
        }

        #region ICloneable Members

        public object Clone()
        {
            ServerAPI.VariableDef def = new VariableDef(this.Name,
                this.Value, this.IsActive);
            def.SpecialVariable = this.SpecialVariable;
            if (this.Prompt != null)
                def.Prompt = this.Prompt.Clone() as VariablePrompt;
            return def;
        }

        #endregion
    }
}
