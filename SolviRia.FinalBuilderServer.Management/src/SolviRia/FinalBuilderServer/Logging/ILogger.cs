namespace SolviRia.FinalBuilderServer.Logging
{
    /// <summary>
    /// Writes messages of four levels; each names its source and takes a composite format.
    /// </summary>
    public interface ILogger
    {
        void Debug(string source, string format, params object[] args);
        void Information(string source, string format, params object[] args);
        void Warning(string source, string format, params object[] args);
        void Error(string source, string format, params object[] args);
    }
}
