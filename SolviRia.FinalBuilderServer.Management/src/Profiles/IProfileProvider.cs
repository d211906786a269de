/*
 * Declares internal storage of per-user profile values keyed by username and ProfileProperty;
 * LoadProfiles and SaveProfiles move them to and from storage.
 */
namespace SolviRia.FinalBuilderServer.Management.Profiles
{
    internal interface IProfileProvider
    {
        void CreateProfile(string username);
        void DeleteProfile(string username);

        /// <summary>
        /// Takes both the old and the new username, since profiles are identified only by username.
        /// </summary>
        void MoveProfile(string oldUsername, string newUsername);

        bool HasProfileProperty(string username, ProfileProperty property);
        string GetProfileProperty(string username, ProfileProperty property);

        void UpdateProfileProperty(string username, ProfileProperty property, string propertyValue);
        void DeleteProfileProperty(string username, ProfileProperty property);

        void SaveProfiles();
        void LoadProfiles();
    }
}
