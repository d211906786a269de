using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.Web;
using System.Web.Hosting;
using SolviRia.FinalBuilderServer.Log;
using SolviRia.FinalBuilderServer.Remoting;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>
    /// The site's start: the build server's remoting client comes from Web.config; an unhandled
    /// error is kept in Application["LastException"] for the error page it is transferred to.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RemotingHelper.ConfigureRemoting(HostingEnvironment.MapPath("~/Web.config"));
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();
            if (ex is HttpUnhandledException && ex.InnerException != null)
                ex = ex.InnerException;
            if (ex is HttpException && ((HttpException)ex).GetHttpCode() == 404)
                return;

            Application["LastException"] = ex;
            Server.ClearError();
            if (ex is LogServerBusyException)
                Server.Transfer("~/ErrorLogServerBusy.aspx");
            else if (ex is RemotingException || ex is SocketException || (ex is CommunicationException && !(ex is FaultException)))
                Server.Transfer("~/ErrorCommunications.aspx");
            else
                Server.Transfer("~/Error.aspx");
        }
    }
}
