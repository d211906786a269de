/*
 * Hosts WCF services on the server and opens client channels to them over net.tcp. Register builds
 * one ServiceHost per contract interface, each on its own port. OpenExternalServices and
 * CloseExternalServices then start and stop every registered host, so registration must come
 * first. On the client side, Connect builds a raw channel to the matching port. Use keeps one
 * channel per contract, host and port in a shared static map and serializes calls on it.
 * Disconnect closes a channel that Connect returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Management
{
    public class ServiceDirectory
    {
        /// <summary>
        /// Maps each contract interface to its implementation type; Add throws on a second
        /// registration of the same interface.
        /// </summary>
        private readonly Dictionary<Type, Type> _serviceImplementations;
        private readonly Dictionary<Type, ServiceHost> _serviceHosts;

        public ServiceDirectory()
        {
            _serviceImplementations = new Dictionary<Type, Type>();
            _serviceHosts = new Dictionary<Type, ServiceHost>();
        }

        public void OpenExternalServices()
        {
            // Hosts open in dictionary enumeration order; if an Open throws, the loop stops and
            // later hosts stay closed.
            foreach (ServiceHost host in _serviceHosts.Values)
            {
                Log.Write.Debug("Services", "Starting service: " + host.Description.ServiceType.Name);
                host.Open();
            }
        }

        public void CloseExternalServices()
        {
            foreach (ServiceHost host in _serviceHosts.Values)
            {
                Log.Write.Debug("Services", "Stopping service: " + host.Description.ServiceType.Name);
                // A closed WCF ServiceHost cannot be opened again.
                host.Close();
            }
        }

        public void Register<TInterface, TImplementation>()
        {
            Log.Write.Debug("Services", "Registering service: " + typeof(TImplementation).Name);

            Type interfaceType = typeof(TInterface);
            Type implementationType = typeof(TImplementation);
            string url = String.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/{2}",
                ApplicationConfiguration.ManagementServiceHostName, ApplicationConfiguration.ManagementServicePort + PortOffset(interfaceType), interfaceType.Name);
            _serviceImplementations.Add(interfaceType, implementationType);

            if (!_serviceHosts.ContainsKey(interfaceType))
            {
                ServiceHost host = new LoggingServiceHost(implementationType);
                // The binding uses no transport or message security and requires no client
                // credentials.
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                // 4194304 bytes is 4 MiB, applied to the message, buffer and pool sizes alike;
                // Connect uses the same limits, so both ends accept the same message sizes.
                binding.MaxReceivedMessageSize = 4194304;
                binding.MaxBufferSize = 4194304;
                binding.MaxBufferPoolSize = 4194304;
                binding.ReceiveTimeout = TimeSpan.MaxValue; // kept client channels may idle
                host.AddServiceEndpoint(interfaceType, binding, url);
                _serviceHosts.Add(interfaceType, host);
            }
        }

        // Mono's net.tcp cannot share one port between service hosts, so each contract listens on
        // its own port, counted up from the configured one in this order.
        private static readonly string[] _Contracts = { "IAuthenticationService", "IAuthorizationService", "ILicenseService", "IProfileService", "IUsersService" };

        private static int PortOffset(Type contract)
        {
            // Array.IndexOf returns -1 for a contract not in the list, so such a contract uses
            // offset 0, the same as IAuthenticationService.
            return Math.Max(0, Array.IndexOf(_Contracts, contract.Name));
        }

        public static T Connect<T>(string hostName, int port) where T:class
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            binding.MaxReceivedMessageSize = 4194304;
            binding.MaxBufferSize = 4194304;
            binding.MaxBufferPoolSize = 4194304;
            Uri endpointUri = new Uri(String.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/{2}",
                hostName, port + PortOffset(typeof(T)), typeof(T).Name));
            EndpointAddress remoteAddress = new EndpointAddress(endpointUri);
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, remoteAddress);
            // The channel is not opened here; WCF opens it on the first call.
            IClientChannel channel = (IClientChannel)factory.CreateChannel();
            return (T)channel;
        }

        // Mono's net.tcp now and then stalls in the handshake when a new channel is opened for every
        // call, so one open channel is kept per contract and address, and calls on it take turns.
        private static readonly Dictionary<string, IClientChannel> _openChannels = new Dictionary<string, IClientChannel>();

        public static void Use<T>(Action<T> action, string hostName, int port) where T:class
        {
            // For example "IUsersService@host:8000"; the key holds the base port, not the offset
            // port.
            string key = String.Format(CultureInfo.InvariantCulture, "{0}@{1}:{2}", typeof(T).Name, hostName, port);
            // The loop runs at most twice: the catch either rethrows, or on the first failure of a
            // reused channel goes round once more with a new one.
            for (int attempt = 0; ; attempt++)
            {
                IClientChannel channel;
                bool reused;
                lock (_openChannels)
                {
                    // Only a channel still in the Opened state is reused. Otherwise a new one is
                    // created and stored, replacing any faulted or closed entry.
                    reused = _openChannels.TryGetValue(key, out channel) && channel.State == CommunicationState.Opened;
                    if (!reused)
                    {
                        channel = (IClientChannel)Connect<T>(hostName, port);
                        _openChannels[key] = channel;
                    }
                }
                try
                {
                    // The map lock is released before the call. Locking the channel makes
                    // concurrent calls on one kept channel take turns without blocking calls for
                    // other keys.
                    lock (channel)
                        action((T)channel);
                    return;
                }
                catch (Exception ex)
                {
                    lock (_openChannels)
                    {
                        IClientChannel kept;
                        // Removes the entry only if another thread has not already replaced it
                        // with a newer channel.
                        if (_openChannels.TryGetValue(key, out kept) && kept == channel)
                            _openChannels.Remove(key);
                    }
                    // The channel is aborted on every failure. The retry test excludes
                    // FaultException explicitly because it derives from CommunicationException but
                    // means the service replied. A retried action runs again from its start, and
                    // the bare throw keeps the original stack trace.
                    channel.Abort();
                    // A kept channel whose session has gone (the service restarted) is tried once on a new one.
                    if (!reused || attempt > 0 || ex is FaultException || !(ex is CommunicationException))
                        throw;
                }
            }
        }

        public static void Disconnect<T>(T instance)
        {
            // Anything that is not a client channel, including null, is ignored.
            IClientChannel channel = instance as IClientChannel;
            if (channel == null)
                return;

            //channel.Close() throws exception if the server side canceled the command,
            //and so we can not simply call the Close method in a "using" block
            bool closeExceptionThrown = false;
            // If Close succeeds, the flag is set and Abort is skipped. If Close throws, the
            // finally block aborts the channel and the exception still reaches the caller.
            try
            {
                channel.Close();
                closeExceptionThrown = true;
            }
            finally
            {
                if (!closeExceptionThrown)
                    channel.Abort();
            }
        }
    }
}
