namespace FinalBuilderServer.Configuration
{
    /// <summary>
    /// Values of OSVERSIONINFOEX.wProductType.
    /// </summary>
    public static class ProductTypes
    {
        public const byte Workstation = 1;
    }
}
