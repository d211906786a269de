/*
 * Carries the server proxy that ServicePoller has just updated, handed to ServiceChanged handlers.
 */
using System;

namespace FinalBuilderServer.Notification.Service
{
    internal class ServiceChangedEventArgs : EventArgs
    {
        internal ServiceChangedEventArgs(ServiceProxy service)
        {
            Service = service;
        }

        internal ServiceProxy Service { get; private set; }
    }
}
