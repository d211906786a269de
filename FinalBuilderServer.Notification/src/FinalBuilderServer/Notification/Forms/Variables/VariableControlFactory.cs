/*
 * Maps a variable's prompt type to the matching input control, passing the variable name as its
 * label and, for list prompts, the prompt's values as the choices.
 */
using System;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Variables
{
    static class VariableControlFactory
    {
        internal static IVariableControl Create(VariableDef variable)
        {
            if(variable.Prompt != null)
            {
                switch(variable.Prompt.PromptType)
                {
                    case VariablePromptType.CheckBox:
                        return new CheckBoxVariableControl(variable.Name);
                    case VariablePromptType.DropDownList:
                        // Values is split on each line feed, so 'a\nb\n' yields three choices:
                        // 'a', 'b' and an empty one.
                        return new ComboBoxVariableControl(variable.Name, variable.Prompt.Values.Split("\n".ToCharArray()));
                    case VariablePromptType.Password:
                        // Password prompts get a single-line box whose characters are masked.
                        return new TextBoxVariableControl(variable.Name,false,true);
                    case VariablePromptType.Text:
                        return new TextBoxVariableControl(variable.Name,false);
                    case VariablePromptType.Memo:
                        return new TextBoxVariableControl(variable.Name,true);
                    case VariablePromptType.CheckBoxList:
                        return new CheckBoxListVariableControl(variable.Name,variable.Prompt.Values.Split("\n".ToCharArray()));
                }
            }
            // Reached for a prompt type with no case above; the message names that type.
            throw new ApplicationException(String.Format("No control has been created for prompt type '{0}'.", variable.Prompt.PromptType));
        }
    }
}
