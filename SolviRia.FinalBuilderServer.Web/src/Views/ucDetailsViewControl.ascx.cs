/*
 * User control for the "Detailed" view. It renders one build status control per project, in the
 * order the projects are enumerated. Each child gets a numbered ID and its own project and
 * log-visibility setting.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Web.UserControls;

namespace SolviRia.FinalBuilderServer.Web.Views
{
    [View("Detailed", "~/Views/ucDetailsViewControl.ascx")]
    [ViewStateModeById]    
    public partial class ucDetailsViewControl : CommonUserControl, IView
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
        }        

        /// <summary>
        /// Builds a fresh set of child controls on each call, passing hideLogForAnonymous through
        /// to each child unchanged.
        /// </summary>
        public void SetValues(IEnumerable<ProjectDef> projectCollection, bool hideLogForAnonymous)
        {
            int count = 0;            
            foreach (var project in projectCollection)
            {
                var control = LoadControl("~/UserControls/ucBuildStatusControl.ascx") as ucBuildStatusControl;        
            
                if(control != null)
                {
                    // IDs run BuildStatusControl0, BuildStatusControl1 and so on, so each child
                    // has a unique ID within the placeholder.
                    control.ID = string.Format("BuildStatusControl{0}", count);
                    control.SetValues(project, hideLogForAnonymous);
                }  
                PlaceHolderProjects.Controls.Add(control);

                count++;
            }
        }
    }
}
