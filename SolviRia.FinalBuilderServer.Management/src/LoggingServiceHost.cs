/*
 * A service host that adds LoggingServiceBehavior as it opens, and that behavior attaches a
 * ServiceErrorHandler to every channel dispatcher.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Collections.ObjectModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace SolviRia.FinalBuilderServer.Management
{
    public class LoggingServiceBehavior : IServiceBehavior {
    public LoggingServiceBehavior() {
    }
    
   public void AddBindingParameters(ServiceDescription serviceDescription, 
        ServiceHostBase serviceHostBase, 
        Collection<ServiceEndpoint> endpoints, 
        BindingParameterCollection bindingParameters) {
    }
    /// <summary>
    /// Each ChannelDispatcher gets its own new ServiceErrorHandler; dispatchers of any other type
    /// are skipped.
    /// </summary>
    public void ApplyDispatchBehavior(ServiceDescription serviceDescription, 
        ServiceHostBase serviceHostBase) {
      foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers) {
        ChannelDispatcher cd = cdb as ChannelDispatcher;
        if (cd != null) {
          IErrorHandler eh = new ServiceErrorHandler();
          cd.ErrorHandlers.Add(eh);
        }
      }
    }
    public void Validate(ServiceDescription serviceDescription, 
        ServiceHostBase serviceHostBase) {
    }
  }
    
    public class LoggingServiceHost : ServiceHost
    {
        public LoggingServiceHost()
        {
        }

        public LoggingServiceHost(Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
        }

        /// <summary>
        /// The behavior is added before base.OnOpening, so it is already in the description when
        /// the host applies its behaviors to build the dispatchers.
        /// </summary>
        protected override void OnOpening()
        {
            Description.Behaviors.Add(new LoggingServiceBehavior());
            base.OnOpening();
        }
    }
}
