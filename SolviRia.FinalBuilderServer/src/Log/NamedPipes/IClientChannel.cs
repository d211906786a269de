/*
 * Disposable client channel that answers requests given as a string, a Stream or an object; Create
 * returns another IClientChannel.
 */
using System;
using System.IO;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    interface IClientChannel : IDisposable
    {
        #region Methods

        string HandleRequest(string request);

        string HandleRequest(Stream request);

        object HandleRequest(object request);

        IClientChannel Create();

        #endregion
    }
}
