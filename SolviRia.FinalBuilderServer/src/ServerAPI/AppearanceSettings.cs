using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Web site look: front page message, logo, default view and grouping, and the status page
    /// refresh rate in seconds (set in the options file only).
    /// </summary>
    [Serializable]
    public class AppearanceSettings
    {
        public AppearanceSettings()
        {
            RefreshRate = 30;
        }

        public AppearanceSettings(string message, string imageURL, string defaultView, string defaultGrouping) : this()
        {
            Message = message;
            ImageURL = imageURL;
            DefaultView = defaultView;
            DefaultGrouping = defaultGrouping;
        }

        public string Message { get; set; }
        public string ImageURL { get; set; }
        public string DefaultView { get; set; }
        public string DefaultGrouping { get; set; }
        public int RefreshRate { get; set; }

        public void Update(AppearanceSettings settings)
        {
            Message = settings.Message;
            ImageURL = settings.ImageURL;
            DefaultView = settings.DefaultView;
            DefaultGrouping = settings.DefaultGrouping;
        }
    }
}
