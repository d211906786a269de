namespace SolviRia.FinalBuilderServer.Web.Views {
    
    
    public partial class ucListViewControl {
        
        /// <summary>
        /// GridViewProjects control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.GridView GridViewProjects;
    }
}
