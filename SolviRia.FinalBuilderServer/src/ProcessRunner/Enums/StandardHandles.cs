/*
 * Negative selector codes given to GetStdHandle for standard input (-10), output (-11) and error
 * (-12).
 */
namespace SolviRia.FinalBuilderServer.ProcessRunner.Enums
{
	internal static class StandardHandles
	{
		public const int STD_INPUT_HANDLE = -10;
		public const int STD_OUTPUT_HANDLE = -11;
		public const int STD_ERROR_HANDLE = -12;
	}
}
