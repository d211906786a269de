/*
 * Pairs a checkbox with a text box that the checkbox shows or hides in the browser. The host's
 * width, title, password mode and starting visibility are applied only on the first request. After
 * that, the controls keep their own posted and view state. The toggle script and its onclick
 * wiring are emitted on every request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucOptionalTextBox : UserControl
	{
		#region Private Members
		private Unit _textBoxWidth;
		private string _title;
		private bool _defaultVisibility;
		private bool _isPassword;
		#endregion

		#region Public Members
		public Unit TextBoxWidth
		{
			get { return _textBoxWidth; }
			set { _textBoxWidth = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Returns the text even while the box is hidden, so callers check IsVisible to tell
		/// whether the box was shown.
		/// </summary>
		public string Value
		{
			get { return TextBoxValue.Text; }
		}

		public bool IsVisible
		{
			get { return CheckBoxVisible.Checked; }
		}

		public bool DefaultVisibility
		{
			get { return _defaultVisibility; }
			set { _defaultVisibility = value; }
		}

		public bool IsPassword
		{
			get { return _isPassword; }
			set { _isPassword = value; }
		}
		#endregion

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				TextBoxValue.Width = _textBoxWidth;
				LabelCheckBoxText.Text = _title;
				TextBoxValue.TextMode = _isPassword ? TextBoxMode.Password : TextBoxMode.SingleLine;
				// The initial display follows DefaultVisibility, and the checkbox is set to match
				// so the client toggle starts in step with it.
				TextBoxValue.Style["display"] = _defaultVisibility ? "inline" : "none";
				CheckBoxVisible.Checked = _defaultVisibility;
			}

			// The fixed type and key make the function appear once per page, however many of these
			// controls the page holds. Each instance passes its own text box and checkbox client
			// IDs through the onclick below.
			Page.ClientScript.RegisterClientScriptBlock(typeof(ucOptionalTextBox), "OptionalTextBoxScript", @"
                <script type='text/javascript'>
                    function ToggleElement(elementId, checkBoxId)
                    {
                        var element = document.getElementById(elementId);
                        var checkBox = document.getElementById(checkBoxId);
                        
                        if (element != null && checkBox != null)
                        {
                            if (checkBox.checked)
                            { 
                                element.style.display = 'inline';
                            }
                            else
                            {   
                                element.style.display = 'none';   
                            }
                        }     
                    }
                </script>");

			CheckBoxVisible.Attributes.Add("onclick", String.Format("ToggleElement('{0}', '{1}');",
				TextBoxValue.ClientID, CheckBoxVisible.ClientID));
		}
	}
}
