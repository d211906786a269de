/*
 * Renders a toolbar link made of an image and a label inside a panel with the same hover effect as
 * ucCustomToolbarButton. Other code can change the link's attributes through IToolBarControl.
 * Page_Load copies the stored properties onto the child controls on every request, then sets the
 * link's onclick from ClientScript. Because the properties live in plain fields, the host must set
 * them on each request before Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucToolbarLinkButton : UserControl, IToolBarControl
	{
		private string _text;
		private string _navigateUrl;
		private string _imageUrl;
		private string _toolTip;
		private Unit _width;
		private string _clientScript;

		protected void Page_Load(object sender, EventArgs e)
		{
			PanelButtonContainer.Width = _width;

			HyperLinkToolbar.NavigateUrl = _navigateUrl;
			HyperLinkToolbar.ToolTip = _toolTip;

			// One tooltip is copied to the link, image and label, so hovering over any part shows
			// the same text.
			ImageToolbar.ImageUrl = _imageUrl;
			ImageToolbar.ToolTip = _toolTip;

			LabelToolbar.Text = _text;
			LabelToolbar.ToolTip = _toolTip;		

			//figure out mouse over/out change colour script
			var buttonHighlight = ResolveUrl(String.Format("~/App_Themes/{0}/ToolBarButton_Highlight.gif", Page.Theme));
			var buttonLowlight = ResolveUrl(String.Format("~/App_Themes/{0}/ToolBarButton.gif", Page.Theme));

			var mouseOver = String.Format("function OnButtonEnter(buttonId) {{ var button = document.getElementById(buttonId); " +
				"button.style.backgroundImage = 'url({0})'; button.style.borderStyle = 'solid'; button.style.padding = '0px'; }}", buttonHighlight);

			// The script block below uses the same type and key as ucCustomToolbarButton, so the
			// shared functions are emitted once per page.
			var mouseOut = String.Format("function OnButtonLeave(buttonId) {{ var button = document.getElementById(buttonId); " +
				"button.style.backgroundImage = 'url({0})'; button.style.borderStyle = 'none'; button.style.padding = '1px'; }}", buttonLowlight);

			//register the script
			Page.ClientScript.RegisterClientScriptBlock(typeof(ucToolbarLinkButton), "MouseEnterLeave",
				String.Format("<script type='text/javascript'>{0} {1}</script>",
				mouseOver, mouseOut));

			PanelButtonContainer.Attributes.Add("onmouseover", String.Format("OnButtonEnter('{0}')", PanelButtonContainer.ClientID));
			// IE gets onmouseleave, which does not fire when the pointer crosses onto the inner
			// image or label; other browsers get onmouseout.
			if (String.Equals(Request.Browser.Browser, "IE"))
				PanelButtonContainer.Attributes.Add("onmouseleave", String.Format("OnButtonLeave('{0}')", PanelButtonContainer.ClientID));
			else
				PanelButtonContainer.Attributes.Add("onmouseout", String.Format("OnButtonLeave('{0}')", PanelButtonContainer.ClientID));


			// Attributes.Add replaces any onclick already set, so SetAttribute on onclick only
			// lasts when called after this control's Load.
			HyperLinkToolbar.Attributes.Add("onclick", _clientScript);
		}

		#region Public Properties
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public string NavigateUrl
		{
			get { return _navigateUrl; }
			set { _navigateUrl = value; }
		}

		public string ImageUrl
		{
			get { return _imageUrl; }
			set { _imageUrl = value; }
		}

		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; }
		}

		public Unit Width
		{
			get { return _width; }
			set { _width = value; }
		}

		public string ClientScript
		{
			get { return _clientScript; }
			set { _clientScript = value; }
		}

		public String LinkId
		{
			get { return HyperLinkToolbar.ID; }
		}
		#endregion

		/// <summary>
		/// Redirects to the stored NavigateUrl and ends the response, so the URL must have been set
		/// earlier in this request.
		/// </summary>
		protected void ImageButtonToolbar_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(_navigateUrl, true);
		}

		#region IToolBarControl Members

		/// <summary>
		/// Appends with a "; " separator unless the trimmed old value already ends in ';'. For
		/// example, "a()" plus "b()" gives "a(); b()", while "a();" plus "b()" gives "a();b()".
		/// When append is false or the attribute is empty, the new value replaces the old one.
		/// </summary>
		public void SetAttribute(String attributeKey, String attributeValue, Boolean append)
		{
			String initialValue = String.Empty;
			if ((append) && (!String.IsNullOrEmpty(HyperLinkToolbar.Attributes[attributeKey])))
			{
				String previous = HyperLinkToolbar.Attributes[attributeKey].Trim();
				initialValue = String.Format("{0}{1}", previous, (previous[previous.Length - 1] == ';') ? String.Empty : "; ");
			}

			HyperLinkToolbar.Attributes[attributeKey] = initialValue + attributeValue;
		}

		/// <summary>
		/// Removes the attribute from the link only; the panel's hover handlers stay.
		/// </summary>
		public void RemoveAttribute(String attributeKey)
		{
			HyperLinkToolbar.Attributes.Remove(attributeKey);
		}

		#endregion
	}
}
