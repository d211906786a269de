namespace SolviRia.FinalBuilderServer.Management.Licensing
{
    /// <summary>
    /// Enumerates the kinds of license the server knows about.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// The numeric values are fixed, since they may be stored or sent remotely.
        /// </summary>
        Server = 0,
        User = 1,
        IDE = 2
    }
}
