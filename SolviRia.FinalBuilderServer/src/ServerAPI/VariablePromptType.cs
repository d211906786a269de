/*
 * Serializable ways of prompting for a variable's value, numbered 0 to 5.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
	[Serializable]
	public enum VariablePromptType
	{
        Text = 0,
        Memo = 1,
        DropDownList = 2,
        CheckBox = 3,
        Password = 4,
        CheckBoxList = 5
	}
}
