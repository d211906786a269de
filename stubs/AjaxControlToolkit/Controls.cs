// Stand-in for the AJAX Control Toolkit (TabContainer, TabPanel, CalendarExtender), outside code that
// can't be had. Plain server-side controls: the container renders a header link per tab and the active
// tab's content (switching by postback); the extender keeps the date and writes it into its target box.
// Only the members the web site (005) uses.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class TabPanel : Panel
    {
        public string HeaderText { get; set; }
    }

    [ParseChildren(false)]
    public class TabContainer : WebControl, IPostBackEventHandler
    {
        private readonly List<TabPanel> _tabs = new List<TabPanel>();

        public TabContainer() : base(HtmlTextWriterTag.Div) { }

        public List<TabPanel> Tabs
        {
            get { return _tabs; }
        }

        public int ActiveTabIndex
        {
            get { return (int)(ViewState["ActiveTabIndex"] ?? 0); }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        protected override void AddParsedSubObject(object obj)
        {
            var tab = obj as TabPanel;
            if (tab != null)
            {
                _tabs.Add(tab);
                Controls.Add(tab);
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            ActiveTabIndex = int.Parse(eventArgument);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int active = Math.Min(ActiveTabIndex, _tabs.Count - 1);
            writer.Write("<div class=\"tabHeaders\">");
            for (int i = 0; i < _tabs.Count; i++)
                writer.Write("<a class=\"{0}\" href=\"javascript:{1}\">{2}</a> ", i == active ? "tabActive" : "tab",
                    Page.ClientScript.GetPostBackEventReference(this, i.ToString()), _tabs[i].HeaderText);
            writer.Write("</div>");
            for (int i = 0; i < _tabs.Count; i++)
                if (i == active)
                    _tabs[i].RenderControl(writer);
        }
    }

    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }

        public string Format { get; set; }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"]; }
            set { ViewState["SelectedDate"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            var box = NamingContainer.FindControl(TargetControlID) as TextBox;
            if (box != null && SelectedDate.HasValue && box.Text.Length == 0)
                box.Text = SelectedDate.Value.ToString(Format ?? "d");
            base.OnPreRender(e);
        }
    }
}
