/*
 * WCF error handler that writes every unhandled service exception to the error log and otherwise
 * leaves WCF's fault handling as it is.
 */
using System;
using System.ServiceModel.Dispatcher;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Management
{
	public class ServiceErrorHandler : IErrorHandler
    {
		public ServiceErrorHandler()
		{
		}
		
		public bool HandleError(Exception error)
        {
	        Log.Write.Error("Unhandled Service Exception", error.ToString());
            // Returning false reports the error as not handled, so WCF keeps its default handling.
            return false;
		}
		
		/// <summary>
		/// The fault is left untouched, so clients receive whatever fault WCF already built.
		/// </summary>
		public void ProvideFault(Exception error, System.ServiceModel.Channels.MessageVersion version, ref System.ServiceModel.Channels.Message fault)
        {
		}
    }
}
