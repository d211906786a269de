using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    ///<summary>
    /// Custom panel control that appears at the mouses's position as it moves over a given control.
    ///</summary>
    ///<example>
    ///    <FBS:FloatingPanel TriggerControl="LinkButton1" ID="FloatingPanel1" runat="server">
    ///            <P>
    ///                Lorem ipsum dolor sit amet, consectetuer adipiscing elit. Ut tincidunt volutpat
    ///                elit. Phasellus fermentum molestie ante. Integer sodales scelerisque felis.
    ///                Donec erat sem, aliquam at, iaculis non, volutpat vel, leo.
    ///            </P>
    ///        </FBS:FloatingPanel>   
    ///</example>
    public class FloatingPanel : Panel
    {
        ///<summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"></see> event.
        ///</summary>
        ///<param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // A hidden panel registers no script and attaches no handlers to its trigger.
            if (Visible)
            {
                SetStyle();
                RegisterClientScript();
                RegistryTriggerControlScript();
            }
        }

        private void RegistryTriggerControlScript()
        {
            // If the id is empty or unknown, or the control is not a WebControl, the panel
            // silently gets no hover behaviour. FindControl searches this panel's naming
            // container.
            if (string.IsNullOrEmpty(TriggerControl)) return;
            var triggerControl = FindControl(TriggerControl) as WebControl;
            if(triggerControl==null)return;
            triggerControl.Attributes.Add("onMouseOut", string.Format("HideFloatingPanel('{0}');", ClientID));
            // Both mouse-over and mouse-move reposition the panel, so it follows the cursor.
            triggerControl.Attributes.Add("onMouseOver", string.Format("ShowFloatingPanel('{0}', event);", ClientID));
            triggerControl.Attributes.Add("onMouseMove", string.Format("ShowFloatingPanel('{0}', event);", ClientID));
        }

        private void RegisterClientScript()
        {            
            // The fixed type and key register the script once per page, however many panels there
            // are. The script places the panel 20px below the cursor and pulls it left, 5px from
            // the edge, when it would overflow on the right.
            Page.ClientScript.RegisterClientScriptBlock(typeof(FloatingPanel),
                    "FloatingPanel",
                    @"
function ShowFloatingPanel(panelId, myEvent)
{
    var panel = document.getElementById(panelId);
    panel.style.display = 'block';

    var posX = myEvent.clientX + document.body.scrollLeft;

    if (posX > (document.documentElement.clientWidth - panel.clientWidth))
    {
        posX = document.documentElement.clientWidth - panel.clientWidth - 5;
        
        if (!document.all)
        {
            panel.style.right = 0;
        }
    }

    panel.style.left = posX;
    panel.style.top = myEvent.clientY + document.documentElement.scrollTop + 20;
}

function HideFloatingPanel(panelId)
{
    var panel = document.getElementById(panelId)
    
    panel.style.display = 'none';    
}", true);           
        }

        private void SetStyle()
        {
            // The panel starts hidden and absolutely positioned; the script shows and places it on
            // hover.
            Style["display"] = "none";
            Style["position"] = "absolute";
        }

        /// <summary>
        /// Gets or sets the id of the control which when the mouse is hovering over will show the floating panel.
        /// </summary>
        /// <value>A string containing a control id.</value>               
        public string TriggerControl { get; set; }
    }
}
