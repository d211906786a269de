/*
 * Event data that carries the User affected by an event; UserChangedEventArgs extends it with the
 * previous username.
 */
using System;

namespace SolviRia.FinalBuilderServer.Management.Users
{
    internal class UserEventArgs : EventArgs
    {
        public UserEventArgs(User user)
        {
            _user = user;
        }

        private User _user = null;
        public User User
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
