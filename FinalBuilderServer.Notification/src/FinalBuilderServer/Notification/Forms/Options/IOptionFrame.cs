/*
 * Contract for an options page that initializes, loads from and saves to a Settings instance.
 */
#region

using SolviRia.FinalBuilderServer.Notification.Properties;

#endregion

namespace FinalBuilderServer.Notification.Forms.Options {
    internal interface IOptionFrame {
        void Initialize(Settings settings);
        void Load(Settings settings);
        void Save(Settings settings);
    }
}
