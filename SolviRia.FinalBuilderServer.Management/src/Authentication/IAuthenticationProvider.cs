using SolviRia.FinalBuilderServer.Management.Users;

namespace SolviRia.FinalBuilderServer.Management.Authentication
{
    /// <summary>
    /// Checks a password for a user. Each authentication method has its own implementation.
    /// </summary>
    internal interface IAuthenticationProvider
    {
        /// <summary>
        /// Authenticates the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        bool Authenticate(User user, string password);
    }
}
