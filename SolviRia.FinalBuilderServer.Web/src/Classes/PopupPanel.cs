/*
 * A server panel that renders hidden and is shown as a positioned popup by client script. On load
 * it marks itself, registers a shared script block once per page, and appends onClick handlers to
 * the controls named in TriggerControl and CloseControl, so clicks open or close it in the
 * browser.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public class PopupPanel : Panel
    {
        /// <summary>
        /// Comma-separated IDs of the controls that open the panel. Each is looked up with
        /// FindControl, so it is resolved in the panel's naming container.
        /// </summary>
        public string TriggerControl { get; set; }
        /// <summary>
        /// A single control ID, which is not split on commas.
        /// </summary>
        public string CloseControl { get; set; }
        public bool CancelTriggerOnClick { get; set; }
        public bool CancelCloseOnClick { get; set; }
        public bool CloseOtherPopups { get; set; }
        public bool CenterScreen { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //setup the css style for the popup
            Style["display"] = "none";
            // Absolute position lets the client script place the panel through its left and top
            // styles.
            Style["position"] = "absolute";

            // Need attribute to identify popup panels
            Attributes.Add("popupPanel", "true");

            // Hidden panels get no script and no handlers.
            if (Visible)
            {
                //register the basic client script.
                RegisterClientScript();

                //force trigger and close attributes on controls specified by name.
                RegisterControlClientScript();
            }
        }

        private void RegisterControlClientScript()
        {
            if (!string.IsNullOrEmpty(TriggerControl))
            {
                // Empty entries between commas are dropped here, and entries that are blank after
                // trimming are skipped below.
                string[] triggers = TriggerControl.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string trigger in triggers)
                {
                    string triggerString = trigger.Trim();

                    if (!String.IsNullOrEmpty(triggerString))
                    {
                        // With ClientID "p1", CloseOtherPopups and CancelTriggerOnClick true and
                        // CenterScreen false, this gives "CloseAllPopupPanels();
                        // ShowPopupPanel('p1', false, event);SetVariablePromptFocus(this);return
                        // false;". Returning false stops the trigger's default action.
                        string onClick = string.Format("{0}ShowPopupPanel('{1}', {2}, event);{3};{4}"
          , CloseOtherPopups ? "CloseAllPopupPanels(); " : string.Empty
          , ClientID
          , CenterScreen ? "true" : "false"
          , "SetVariablePromptFocus(this)" //sort of hard coding dependency here
          , CancelTriggerOnClick ? "return false;" : string.Empty);

                        WebControl control = FindControl(triggerString) as WebControl;
                        if (control != null)
                        {
                            AddAttribute(control, "onClick", onClick, true);
                        }
                        else
                        {
                            // Triggers that are not WebControls can still be wired when they
                            // implement IToolBarControl.
                            IToolBarControl toolbarControl = FindControl(triggerString) as IToolBarControl;

                            if (toolbarControl != null)
                            {
                                toolbarControl.SetAttribute("onClick", onClick, true);
                            }
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(CloseControl))
            {
                WebControl control = FindControl(CloseControl) as WebControl;
                if (control != null)
                {
                    // For ClientID "p1" with CancelCloseOnClick false, this is
                    // "ClosePopupPanel('p1');".
                    string onClick = string.Format("ClosePopupPanel('{0}');{1}", ClientID, (CancelCloseOnClick ? "return false;" : string.Empty));
                    AddAttribute(control, "onClick", onClick, true);
                }
            }
        }

        private void RegisterClientScript()
        {
            // Keyed by type and name, so the block is emitted once however many panels a page has.
            // CloseAllPopupPanels hides every div that carries the popupPanel mark. ShowPopupPanel
            // either centres the panel in the visible window or places it 5px below the click,
            // pulled left to stay inside the window width. ClosePopupPanel hides one panel. The
            // final true wraps the text in script tags.
            Page.ClientScript.RegisterClientScriptBlock(
              typeof(PopupPanel),
              "PopupPanelClientScript",
              "\r\nfunction CloseAllPopupPanels()\r\n{\r\n    var panels = document.body.getElementsByTagName('div');\r\n\r\n    for (var panelIndex = 0; panelIndex < panels.length; panelIndex++)\r\n    {  \r\n        if (panels[panelIndex].popupPanel)\r\n        {\r\n            panels[panelIndex].style.display = 'none';\r\n        }\r\n        else\r\n        {\r\n            /* This is a hacky way of looking for the custom attribute in firefox, cause firefox is so awesome. */\r\n            for (var i = 0; i < panels[panelIndex].attributes.length; i++)\r\n            {\r\n                if (panels[panelIndex].attributes[i].name == 'popuppanel')\r\n                {\r\n                   panels[panelIndex].style.display = 'none';\r\n                } \r\n            }   \r\n        }  \r\n    }  \r\n}\r\n\r\n" +
              "function ShowPopupPanel(panelId, center, myEvent)\r\n{\r\n    var panel = document.getElementById(panelId);\r\n    panel.style.display = 'block';\r\n\r\n    if (center)\r\n    {\r\n        var centerX = (document.documentElement.clientWidth / 2) - (panel.clientWidth / 2) + document.documentElement.scrollLeft;\r\n        var centerY = (document.documentElement.clientHeight / 2) - (panel.clientHeight / 2) + document.documentElement.scrollTop;\r\n\r\n\r\n        panel.style.left = centerX + 'px';\r\n        panel.style.top = centerY + 'px';\r\n    }\r\n    else\r\n    {\r\n        var posX = myEvent.clientX + document.body.scrollLeft;\r\n\r\n        if (posX > (document.documentElement.clientWidth - panel.clientWidth))\r\n        {\r\n            posX = document.documentElement.clientWidth - panel.clientWidth - 5;\r\n            \r\n            if (!document.all)\r\n            {\r\n                panel.style.right = 0;\r\n            }\r\n        }\r\n\r\n        var posY = myEvent.clientY + document.documentElement.scrollTop + 5;\r\n\r\n        panel.style.left = posX + 'px';\r\n        panel.style.top = posY + 'px';\r\n    }\r\n}\r\n\r\n" +
              "function ClosePopupPanel(panelId)\r\n{\r\n    var panel = document.getElementById(panelId)\r\n    \r\n    panel.style.display = 'none';    \r\n}",
              true);
        }

        /// <summary>
        /// When appendValue is set, appends to an existing value: "a()" becomes "a(); " followed by
        /// the new code, while "a();" is followed by it directly. Otherwise the value is replaced,
        /// and a null control is ignored.
        /// </summary>
        static void AddAttribute(WebControl control, string attributeKey, string attributeValue, bool appendValue)
        {
            if (control != null)
            {
                string prefix = string.Empty;

                if (appendValue && !String.IsNullOrEmpty(control.Attributes[attributeKey]))
                {
                    string current = control.Attributes[attributeKey].Trim();
                    prefix = string.Format("{0}{1}", current, current[current.Length - 1] == ';' ? string.Empty : "; ");
                }

                control.Attributes[attributeKey] = prefix + attributeValue;
            }
        }
    }
}
