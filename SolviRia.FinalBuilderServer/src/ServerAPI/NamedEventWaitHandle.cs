using System.Collections.Generic;
using System.Threading;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// A trigger may request to have an event handle.
    /// </summary>
    internal class NamedEventWaitHandle : EventWaitHandle
    {
        /// <summary>
        /// There is one handle per name for the life of the process. Entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, NamedEventWaitHandle> _instances = new Dictionary<string, NamedEventWaitHandle>();
        private static readonly object _lock = new object();

        public string Name { get; private set; }

        /// <summary>
        /// The handle starts signalled and auto-resets. The first waiter passes at once, and each
        /// later Set releases exactly one waiter.
        /// </summary>
        private NamedEventWaitHandle(string name) : base(initialState: true, mode: EventResetMode.AutoReset)
        {
            this.Name = name;
        }

        /// <summary>
        /// Returns a wait handle associated with a human readable name input to the function.
        /// </summary>
        public static NamedEventWaitHandle Instance(string name)
        {
            NamedEventWaitHandle instance;
            // The lock ensures that concurrent callers asking for the same name receive the same
            // instance.
            lock (_lock)
            {
                if (!_instances.TryGetValue(name, out instance))
                {
                    instance = new NamedEventWaitHandle(name);
                    _instances.Add(name, instance);
                }
            }
            return instance;
        }
    }
}
