namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// Win32 constants used by the process runner.
    /// </summary>
    internal static class NativeConstants
    {
        public const uint DUPLICATE_SAME_ACCESS = 0x00000002;
        public const uint PI_NOUI = 0x00000001;
        public const int NERR_Success = 0;
    }
}
