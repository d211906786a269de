/*
 * Win32 process creation flags as uint constants, which are combined with bitwise OR.
 */
namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	internal static class CreationFlags
	{
		public const uint CREATE_NO_WINDOW = 0x08000000;
		public const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;
		public const uint CREATE_NEW_CONSOLE = 0x00000010;
	}
}
