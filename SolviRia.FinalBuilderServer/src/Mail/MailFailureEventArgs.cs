/*
 * Event data for a mail failure, pairing a name with a message. Both values are fixed at
 * construction and exposed read-only.
 */
using System;

namespace SolviRia.FinalBuilderServer.Mail
{
    class MailFailureEventArgs : EventArgs
    {
        #region Fields (2) 

        private readonly string _Name;
        private readonly string _Message;

        #endregion Fields 

        #region Constructors (1) 

        public MailFailureEventArgs(string name, string message)
        {
            _Name = name;
            _Message = message;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string Name
        {
            get { return _Name; }
        }

        public string Message
        {
            get { return _Message; }
        }

        #endregion Properties 
    }
}
