/*
 * Win32 logon provider selectors; DEFAULT (0) lets the system choose the provider.
 */
namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	internal enum LOGON_PROVIDER : int
	{
		LOGON32_PROVIDER_DEFAULT = 0,
		LOGON32_PROVIDER_WINNT35 = 1,
		LOGON32_PROVIDER_WINNT40 = 2,
		LOGON32_PROVIDER_WINNT50 = 3
	}
}
