/*
 * Builds a table of input controls at load time, one for each project variable that has a prompt,
 * and later reads the user's entries back as new VariableDef objects. Each control's ID comes from
 * the variable's prompt type and its name's hash code. GetVariables recomputes the same ID to find
 * the control, so both passes must see the same variable list. The table is created in code, so it
 * has to be rebuilt on every request, postbacks included, before GetVariables runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucVariablePrompt : CommonUserControl
    {
        #region Fields

        private string _projectName;

        #endregion Fields

        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no project name, no table is built and GetVariables then yields no variables.
            if (!String.IsNullOrEmpty(this._projectName))
            {
                PanelVariableValues.Controls.Add(CreatePromptTable());
                ProjectDef project = CommonPage.GetProject(
                    CommonPage.AuthenticationToken,
                    ProjectName);
            }
        }

        #endregion Page Event Handlers

        #region Properties

        public string ProjectName
        {
            get { return this._projectName; }
            set { this._projectName = value; }
        }

        #endregion Properties

        #region Methods

        private string GetPromptControlId(VariableDef variable)
        {
            // The g format writes the enum member's name, so a Text prompt produces an ID of the
            // form Text followed by the name's hash code in decimal; GetVariables calls this again
            // to locate the same control.
            return string.Format("{0:g}{1}", variable.Prompt.PromptType, variable.Name.GetHashCode());
        }

        private Table CreatePromptTable()
        {
            Table table = new Table();
            table.Width = new Unit(100, UnitType.Percentage);
            table.CssClass = "DefaultTable";
            table.Font.Names = new string[] { "Lucida Grande", "Lucida Sans Unicode", "Sans-Serif" };
            table.CellPadding = 5;
            table.CellSpacing = 0;
            table.BorderColor = System.Drawing.Color.Silver;
            table.BorderStyle = BorderStyle.Solid;
            table.BorderWidth = new Unit(1, UnitType.Pixel);

            TableHeaderRow headerRow = new TableHeaderRow();
            headerRow.CssClass = "DefaultTable";
            TableHeaderCell headerCell1 = new TableHeaderCell();
            headerCell1.Text = "Variable";
            TableHeaderCell headerCell2 = new TableHeaderCell();
            headerCell2.Text = "Value";

            headerRow.Cells.Add(headerCell1);
            headerRow.Cells.Add(headerCell2);
            table.Rows.Add(headerRow);

            // Prompts come from the project's VariablesToSet. Variables without a Prompt are
            // skipped below but still advance i.
            VariableDef[] promptVariables = CommonPage.GetProject(
                CommonPage.AuthenticationToken,
                ProjectName).VariablesToSet.ToArray();

            // Variable information is used only for cell tooltips, so any failure fetching it is
            // swallowed and rows are built without comments.
            VariableInformation[] variableInformation = null;
            try
            {
                variableInformation = CommonPage.BuildServer.GetProjectVariables(ProjectName, false);
            }
            catch
            {
                variableInformation = null;
            }

            for (int i = 0; i < promptVariables.Length; i++)
            {
                VariableDef variable = promptVariables[i];
                VariableInformation vInfo = null;

                if (variable.Prompt != null)
                {
                    if (variableInformation != null)
                    {
                        // Matching is by exact, case-sensitive name. No match leaves vInfo null
                        // and the tooltip empty.
                        vInfo = Array.Find(
                            variableInformation,
                            delegate(VariableInformation v)
                            {
                                return string.Equals(v.Name, variable.Name);
                            });
                    }

                    TableRow row = new TableRow();
                    // Shading follows the index in the full variable list, skipped variables
                    // included; index 0 gives DefaultRow and index 1 gives DefaultRowAlternative.
                    row.CssClass = ((i % 2) == 0) ? "DefaultRow" : "DefaultRowAlternative";
                    TableCell cell1 = new TableCell();
                    cell1.Text = variable.Name;
                    cell1.ToolTip = vInfo != null ? vInfo.Comment : string.Empty;
                    cell1.CssClass = "DefaultTable";
                    cell1.Style["	vertical-align"] = "top";
                    cell1.Width = new Unit(150, UnitType.Pixel);

                    TableCell cell2 = new TableCell();
                    cell2.Controls.Add(CreateControl(variable));
                    cell2.CssClass = "DefaultTable";

                    row.Cells.Add(cell1);
                    row.Cells.Add(cell2);
                    table.Rows.Add(row);
                }
            }

            return table;
        }

        private Control CreateControl(VariableDef variable)
        {
            // Text and any prompt type not listed here fall through to a plain text box.
            switch (variable.Prompt.PromptType)
            {
                case VariablePromptType.Memo:
                    return  CreateMemo(variable);
            
                case VariablePromptType.CheckBox:
                    return CreateCheckBox(variable);

                case VariablePromptType.DropDownList:
                    return CreateDropDownList(variable);

                case VariablePromptType.Password:
                    return CreatePassword(variable);

                case VariablePromptType.CheckBoxList:
                    return CreateCheckBoxList(variable);

                case VariablePromptType.Text:
                default:
                    return CreateTextBox(variable);
            }
        }

        private TextBox CreateTextBox(VariableDef variable)
        {
            return new TextBox
                {
                    ID = GetPromptControlId(variable),
                    Width = new Unit(98, UnitType.Percentage),
                    Text = variable.Value
                };
        }

        private TextBox CreatePassword(VariableDef variable)
        {
            return new TextBox
            {
                ID = GetPromptControlId(variable),
                Width = new Unit(98, UnitType.Percentage),
                Text = variable.Value,
                TextMode = TextBoxMode.Password
            };
        }

        private TextBox CreateMemo(VariableDef variable)
        {
            return new TextBox
            {
                ID = GetPromptControlId(variable),
                Width = new Unit(98, UnitType.Percentage),
                TextMode = TextBoxMode.MultiLine,
                Height = new Unit(80, UnitType.Pixel),
                Text = variable.Value
            };
        }

        private CheckBox CreateCheckBox(VariableDef variable)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.ID = GetPromptControlId(variable);
            Boolean value;
            // A value that does not parse as a Boolean, including null, leaves the box unchecked.
            if (Boolean.TryParse(variable.Value, out value))
            {
                checkBox.Checked = value;
            }

            return checkBox;
        }

        private DropDownList CreateDropDownList(VariableDef variable)
        {
            DropDownList list = new DropDownList();
            list.ID = GetPromptControlId(variable);
            list.Width = new Unit(100, UnitType.Percentage);
            // Prompt.Values holds one option per line. It is split on Environment.NewLine and on a
            // bare line feed, with blank lines dropped. For example, "Debug", a line break,
            // "Release" and two more line breaks give two options.
            string[] values = variable.Prompt.Values.Split(
                new string[] { Environment.NewLine, "\n" },
                StringSplitOptions.RemoveEmptyEntries);

            list.DataSource = values;
            list.DataBind();
            // When the current value is not among the options, FindByValue returns null, IndexOf
            // returns -1, and setting -1 clears the selection.
            list.SelectedIndex = list.Items.IndexOf(list.Items.FindByValue(variable.Value));

            return list;
        }

        private CheckBoxList CreateCheckBoxList(VariableDef variable)
        {
            CheckBoxList list = new CheckBoxList();

            list.ID = GetPromptControlId(variable);
            list.Width = new Unit(100, UnitType.Percentage);
            list.Height = Unit.Pixel(50);

            string[] values = variable.Prompt.Values.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);

            list.DataSource = values;
            list.DataBind();

            // The current value lists the selected options one per line. Lines that match no
            // option are ignored.
            if (!string.IsNullOrEmpty(variable.Value))
            {
                string[] selected = variable.Value.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in selected)
                {
                    ListItem item = list.Items.FindByValue(s);
                    if (item != null)
                    {
                        item.Selected = true;
                    }
                }
            }

            return list;
        }

        public VariableDef[] GetVariables()
        {
            List<VariableDef> variables = new List<VariableDef>();

            // An empty panel means no table was built, so no variables are read.
            if (PanelVariableValues.Controls.Count > 0)
            {
                // The project is fetched again and its variables are walked in the same order used
                // to build the table. A variable whose control cannot be found is left out of the
                // result.
                ProjectDef project = CommonPage.GetProject(CommonPage.AuthenticationToken, _projectName);

                foreach (VariableDef variable in project.VariablesToSet)
                {
                    if (variable.Prompt != null)
                    {
                        WebControl promptControl = PanelVariableValues.FindControl(GetPromptControlId(variable)) as WebControl;
                        
                        if (promptControl != null)
                        {
                            // Prompt types not listed here add no entry.
                            switch (variable.Prompt.PromptType)
                            {
                                case VariablePromptType.Text:
                                case VariablePromptType.Memo:
                                case VariablePromptType.Password:
                                    variables.Add(new VariableDef(variable.Name, GetTextBoxValue(promptControl), true));
                                    break;
                                
                                case VariablePromptType.CheckBox:
                                    // The value is Boolean.ToString, so "True" or "False", which
                                    // CreateCheckBox reads back with Boolean.TryParse.
                                    variables.Add(new VariableDef(variable.Name, GetCheckBoxValue(promptControl), true));
                                    break;

                                case VariablePromptType.DropDownList:
                                    // DropDownList yields its selected value, which is empty when
                                    // the list has no options.
                                    variables.Add(new VariableDef(variable.Name, GetDropDownListvalue(promptControl), true));
                                    break;

                                case VariablePromptType.CheckBoxList:
                                    variables.Add(new VariableDef(variable.Name, GetCheckBoxListValue(promptControl), true));
                                    break;
                            }
                        }
                    }
                }
            }

            return variables.ToArray();
        }

        private string GetCheckBoxListValue(WebControl promptControl)
        {
            CheckBoxList checkBoxList = promptControl as CheckBoxList;

            if (checkBoxList != null)
            {
                string value = string.Empty;

                foreach (ListItem item in checkBoxList.Items)
                {
                    if (item.Selected)
                    {
                        // Each selected value is followed by a newline, so selecting A and C gives
                        // A, newline, C, newline. Selecting nothing gives an empty string.
                        // CreateCheckBoxList's split drops the empty trailing part when the value
                        // is shown again.
                        value = value + item.Value + Environment.NewLine;
                    }
                }

                return value;
            }
            else
            {
                // A control found under the ID but of a different type throws here, and the
                // exception propagates out of GetVariables. The other three getters do the same.
                throw new ApplicationException("Could not get CheckBoxList value");
            }
        }

        private string GetTextBoxValue(WebControl control)
        {
            TextBox textBox = control as TextBox;
            if (textBox != null)
            {
                return textBox.Text;
            }
            else
            {
                throw new ApplicationException("Could not get TextBox value");
            }
        }

        private string GetCheckBoxValue(WebControl control)
        {
            CheckBox checkBox = control as CheckBox;
            if (checkBox != null)
            {
                return checkBox.Checked.ToString();
            }
            else
            {
                throw new ApplicationException("Could not get CheckBox value");
            }
        }

        private string GetDropDownListvalue(WebControl control)
        {
            DropDownList dropDownList = control as DropDownList;
            if (dropDownList != null)
            {
                return dropDownList.SelectedValue;
            }
            else
            {
                throw new ApplicationException("Could not get DropDownList value");
            }
        }

        #endregion Methods
    }
}
