using System;
using System.Web.UI;

namespace SolviRia.FinalBuilderServer.Web
{
	/// <summary>
	/// This class has been replaced by proper exception handling
	/// which should be done from now on.
	/// A generic production error handler has
	/// been added in the Global.asax file
	/// </summary>
    [Obsolete("Their's no real benefit to using this class, just throw an exception and let the Application_Error event in the Global.asax file handle it.")]
    public class ErrorHandler
	{
        private const String ErrorLocation = "ErrorLocation";
        private const String ExceptionObj = "ExceptionObj";

		/// <summary>
		/// Stores the location and exception in the session for Error.aspx, then ends the current
		/// response with the redirect.
		/// </summary>
		public static void HandleError(String errorLocation, Exception e, Page page)
		{
            Console.WriteLine("EX: {0}", e.ToString());
            page.Session.Add(ErrorLocation, errorLocation);
            page.Session.Add(ExceptionObj, e);
            page.Response.Redirect("Error.aspx", true);
		}

		public static Exception GetExceptionObj(Page page)
		{
			return (Exception) page.Session[ExceptionObj];
		}

		public static String GetErrorLocation(Page page)
		{
			// Throws if no location was stored, for example after ClearErrorInfo.
			return page.Session[ErrorLocation].ToString();
		}

		/// <summary>
		/// Call after showing the error so a stale exception is not shown again.
		/// </summary>
		public static void ClearErrorInfo(Page page)
		{
			page.Session.Remove(ErrorLocation);
			page.Session.Remove(ExceptionObj);
		}
	}
}
