namespace SolviRia.FinalBuilderServer.Common
{
    /// <summary>Control characters used by the line-based protocols.</summary>
    public static class ControlCharacters
    {
        public const char LineFeed = '\n';
    }
}
