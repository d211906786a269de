using System;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    /// <summary>
    /// EventArgs that indicates an object has changed and wants to notify it's owners.
    /// </summary>
    public class UpdatedEventArgs : EventArgs
    {
        private readonly BaseUpdateable updateSource;
        /// <summary>
        /// Carries the object that changed. Null is accepted and passed through as is, so handlers
        /// must check UpdateSource.
        /// </summary>
        public UpdatedEventArgs(BaseUpdateable updateSource)
        {
            this.updateSource = updateSource;
        }

        /// <summary>
        /// Source object that has changed. May be null.
        /// </summary>
        public BaseUpdateable UpdateSource
        {
            get { return updateSource; }
        }
    }
}
