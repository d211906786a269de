using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    /// <summary>
    /// Used to create an <see cref="IBuildEngine"/> instance.
    /// </summary>
    internal static class BuildEngineFactory
    {
        /// <summary>
        /// There is one cached instance per engine type, shared by every caller. The dictionary has
        /// no locking.
        /// </summary>
        private static readonly Dictionary<Type, IBuildEngine> _instances = new Dictionary<Type, IBuildEngine>();

        /// <summary>
        /// Creates the appropriate <see cref="IBuildEngine"/> instance.
        /// </summary>
        /// <returns>A <see cref="IBuildEngine"/> instance.</returns>
        public static IBuildEngine Create()
        {
            // Only the external engine is ever created here.
            return CreateEngine<ExternalBuildEngine>();
        }
        
        private static IBuildEngine CreateEngine<T>() where T : IBuildEngine
        {
            if (!_instances.ContainsKey(typeof (T)))
            {
                try
                {
                    // Activator wraps exceptions thrown by a constructor, such as
                    // BuildEngineException from ExternalBuildEngine, in TargetInvocationException.
                    _instances.Add(typeof (T), Activator.CreateInstance<T>());
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // unwrap the inner exception
                    if (e.InnerException != null)
                    {
                        // Rethrowing the inner exception lets callers catch the real exception
                        // type, but it loses that exception's original stack trace.
                        throw e.InnerException;
                    }

                    throw;
                }
            }
            // If construction fails, nothing is cached, so the next call tries to construct again.
            return _instances[typeof (T)];
        }
    }
}
