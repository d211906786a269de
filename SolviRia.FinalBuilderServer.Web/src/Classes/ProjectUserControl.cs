/*
 * Base class for user controls hosted on a ProjectPage; the ProjectPage property casts the parent
 * page on each access and throws ApplicationException if the page is any other type.
 */
namespace SolviRia.FinalBuilderServer.Web.Classes
{
  using System;
  using System.Web.UI;
  using SolviRia.FinalBuilderServer.ServerAPI;

  public class ProjectUserControl : UserControl
  {
    protected ProjectPage ProjectPage
    {
      get
      {
        ProjectPage projectPage = Page as ProjectPage;
        if (projectPage == null)
        {
          throw new ApplicationException("This control requires that the parent page is of type 'ProjectPage'");
        }

        return projectPage;
      }
    }
  }
}
