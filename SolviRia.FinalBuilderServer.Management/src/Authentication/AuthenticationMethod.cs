namespace SolviRia.FinalBuilderServer.Management.Authentication
{
    /// <summary>
    /// Enumerates the ways a user can be authenticated.
    /// </summary>
    public enum AuthenticationMethod
    {
        /// <summary>
        /// The numeric values are fixed, since stored or remote data may depend on them.
        /// </summary>
        Standard = 0,
        ActiveDirectory = 1
    }
}
