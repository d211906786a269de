/*
 * Declares how a hosting process starts and stops a server and watches whether it is running.
 * StatusChanged carries the new GuestStatus.
 */
using System;

namespace SolviRia.FinalBuilderServer.Common
{
    public enum GuestStatus
    {
        Stopped,
        Running
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public GuestStatus Status { get; private set; }

        public StatusChangedEventArgs(GuestStatus status)
        {
            Status = status;
        }
    }

    /// <summary>A server that a service or console host starts and stops.</summary>
    public interface IHostable
    {
        event EventHandler<StatusChangedEventArgs> StatusChanged;

        GuestStatus Status { get; }

        void Start(string[] args);

        void Stop();
    }
}
