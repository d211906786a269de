namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    /// <summary>
    /// Enumerates the settings that can be stored in a user profile.
    /// </summary>
    public enum ProfileProperty
    {
        /// <summary>
        /// The numeric values act as stored keys, so renumbering would detach existing profile
        /// values.
        /// </summary>
        Language = 0,
        Format = 1,
        View = 2,
        Theme = 3,
        Filter = 4,
        MetricsAppearance = 5,
        UpdateUrlAcknowledgment = 6,
        ProjectSortType = 7,
        ProjectGrouping = 8
    }
}
