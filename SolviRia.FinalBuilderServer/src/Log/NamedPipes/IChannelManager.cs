/*
 * Contract for a named-pipe channel manager. Initialize and Stop bracket its use, Listen is a
 * settable flag, and HandleRequest maps request text to reply text.
 */
namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
    interface IChannelManager
    {
        #region Properties 

        bool Listen { get; set; }

        #endregion

        #region Methods

        void Initialize();
        
        void Stop();

        string HandleRequest(string request);

        void WakeUp();

        void RemoveServerChannel(object param);

        #endregion
    }
}
