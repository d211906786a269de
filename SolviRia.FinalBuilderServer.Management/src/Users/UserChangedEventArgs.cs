/*
 * Event data for a changed user that keeps the username the user had before the change alongside
 * the changed User.
 */
namespace SolviRia.FinalBuilderServer.Management.Users
{
    internal class UserChangedEventArgs : UserEventArgs
    {
        public UserChangedEventArgs(string oldUsername, User user)
            : base(user)
        {
            _oldUsername = oldUsername;
        }

        private string _oldUsername = null;
        public string OldUsername
        {
            get { return _oldUsername; }
            set { _oldUsername = value; }
        }
    }
}
