/*
 * Renders a toolbar button whose nested markup sits in an inner panel, and gives the outer panel a
 * hover effect. The effect swaps the theme's background image, border and padding in the browser.
 * Page_Load emits the hover script on each request and wires the panel's mouse events to it by
 * client ID.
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
	public partial class ucCustomToolbarButton : UserControl
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			//figure out mouse over/out change colour script
			var buttonHighlight = ResolveUrl(String.Format("~/App_Themes/{0}/ToolBarButton_Highlight.gif", Page.Theme));
			var buttonLowlight = ResolveUrl(String.Format("~/App_Themes/{0}/ToolBarButton.gif", Page.Theme));

			// Both functions take the element ID at run time, so one copy serves every button on
			// the page. Padding goes to 0px when the border turns solid and back to 1px when it is
			// removed.
			var mouseOver = String.Format("function OnButtonEnter(buttonId) {{ var button = document.getElementById(buttonId); " +
				"button.style.backgroundImage = 'url({0})'; button.style.borderStyle = 'solid'; button.style.padding = '0px'; }}", buttonHighlight);

			var mouseOut = String.Format("function OnButtonLeave(buttonId) {{ var button = document.getElementById(buttonId); " +
				"button.style.backgroundImage = 'url({0})'; button.style.borderStyle = 'none'; button.style.padding = '1px'; }}", buttonLowlight);

			//register the script
			Page.ClientScript.RegisterClientScriptBlock(typeof(ucToolbarLinkButton), "MouseEnterLeave", 
				String.Format("<script type='text/javascript'>{0} {1}</script>",
				mouseOver, mouseOut));

			PanelButtonContainer.Attributes.Add("onmouseover", String.Format("OnButtonEnter('{0}')", PanelButtonContainer.ClientID));
			// Only an exact "IE" browser name gets onmouseleave, which, unlike onmouseout, does
			// not fire when the pointer moves onto a child element.
			if (String.Equals(Request.Browser.Browser, "IE"))
				PanelButtonContainer.Attributes.Add("onmouseleave", String.Format("OnButtonLeave('{0}')", PanelButtonContainer.ClientID));
			else
				PanelButtonContainer.Attributes.Add("onmouseout", String.Format("OnButtonLeave('{0}')", PanelButtonContainer.ClientID));
		}

		/// <summary>
		/// Anything parsed that is not a Control is dropped.
		/// </summary>
		protected override void AddParsedSubObject(object obj)				//add the control to the ButtonContents so the design will render properly
		{
			var control = obj as Control;
			if (control != null)
				ButtonContents.Controls.Add(control);
		}

		//Public Property Wrappers
		public Unit Width
		{
			// Width reads and writes the outer panel directly and keeps no field of its own.
			get { return PanelButtonContainer.Width; }
			set { PanelButtonContainer.Width = value; }
		}
	}
}
