/*
 * Edits a script-based trigger: its scripting language, script text and install directory, plus
 * its DebuggingMessages shown in a row when there are any. Page_Load registers browser script that
 * shows the row with id trIronPythonInstall only while the language list holds Python, both on
 * change and once at page start. Language items carry the enum names as text and value, which
 * LoadValues matches by text and SaveValues parses back by value.
 */
using System;
using SolviRia.FinalBuilderServer.Scripting;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucScriptBasedTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      this.RegisterClientScripts();
    }

    #region ITriggerUserControl
    public void InitialiseControls()
    {
      this.DropDownListScriptingLanguage.Items.Clear();

      foreach (string name in System.Enum.GetNames(typeof(ScriptLanguage)))
      {
        // Adding a string makes it both the item's text and its value.
        this.DropDownListScriptingLanguage.Items.Add(name);
      }
    }
    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      ScriptBasedTrigger the_value = data as ScriptBasedTrigger;
      if (the_value != null)
      {
        this.DropDownListScriptingLanguage.SelectedIndex = DropDownListScriptingLanguage.Items.IndexOf(this.DropDownListScriptingLanguage.Items.FindByText(System.Enum.GetName(typeof(SolviRia.FinalBuilderServer.Scripting.ScriptLanguage), the_value.Language)));
        this.TextBoxOnExecuteScript.Text = the_value.OnExecuteScript;
        this.TextBoxInstallDir.Text = the_value.InstallDir;
      }

      // The message row is made visible only when there are messages; otherwise its visibility is
      // left to the markup.
      if (the_value != null && !string.IsNullOrEmpty(the_value.DebuggingMessages))
      {
        lastExecutionMessage.Visible = true;
        TextBoxDebugMessages.Text = the_value.DebuggingMessages;
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      ScriptBasedTrigger the_value = data as ScriptBasedTrigger;
      if (the_value != null)
      {
        the_value.Language = (ScriptLanguage)System.Enum.Parse(typeof(ScriptLanguage), DropDownListScriptingLanguage.SelectedValue);
        the_value.OnExecuteScript = this.TextBoxOnExecuteScript.Text;
        the_value.InstallDir = this.TextBoxInstallDir.Text;
      }
    }
    #endregion

    private void RegisterClientScripts()
    {
      // This overload adds no script tags, so the block carries its own, and the type and key stop
      // it being emitted twice on one page.
      this.Page.ClientScript.RegisterClientScriptBlock(typeof(TriggerEdit), "TriggerEditToggleElement",
        @"                
                <script type='text/javascript'>
                    function ToggleElement(dropdown) {
                        var tr = document.getElementById('trIronPythonInstall');                       
                        var dd = document.getElementById(dropdown);

                        var val = dd.options[dd.selectedIndex].value;

                        if (tr != null) {
                            if (val == 'Python') {
                                tr.style.display = '';
                            }
                            else {
                                tr.style.display = 'none';
                            }
                        }
                    }
                </script>");

      this.DropDownListScriptingLanguage.Attributes.Add("onchange", string.Format("ToggleElement('{0}');", this.DropDownListScriptingLanguage.ClientID));

      // ToggleElement is called as this block runs, so the row's first visibility matches the
      // selected language, and the null check inside it covers pages without that row.
      this.Page.ClientScript.RegisterStartupScript(typeof(TriggerEdit), "OnLoadScript",
        String.Format (@"
                <script type='text/javascript'>
                    window.onload = ToggleElement('{0}');
                </script>", this.DropDownListScriptingLanguage.ClientID));
    }
  }
}
