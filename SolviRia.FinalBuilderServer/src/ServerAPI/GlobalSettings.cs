using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Server-wide switches; diagnostic logging lets debug messages through to the log.
    /// </summary>
    [Serializable]
    public class GlobalSettings
    {
        public bool Enable_Diagnostic_Logging { get; set; }

        public void Update(GlobalSettings settings)
        {
            Enable_Diagnostic_Logging = settings.Enable_Diagnostic_Logging;
        }
    }
}
