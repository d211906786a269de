/*
 * Win32 wait results as uint; WAIT_FAILED is 0xFFFFFFFF, which is the unsigned form of -1.
 */
namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	internal static class WaitReturn
	{
		public const uint WAIT_ABANDONED = 0x00000080;
		public const uint WAIT_OBJECT_0 = 0x00000000;
		public const uint WAIT_TIMEOUT = 0x00000102;
		public const uint WAIT_FAILED = 0xFFFFFFFF;
	}
}
