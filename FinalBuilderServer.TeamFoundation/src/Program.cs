/*
 * Runs the stub's single operation through StubHelper and turns any failure into console text plus
 * exit code 2. The inner handler recognises load failures of an assembly whose file name contains
 * "TeamFoundation" and prints installation guidance instead. Every other exception is rethrown to
 * the outer handlers, where a StubException prints only its message and anything else prints its
 * full text.
 */
namespace SolviRia.FinalBuilderServer.Triggers.TeamSystemStub
{
	using System;
	using System.IO;
	using Microsoft.TeamFoundation.VersionControl.Client;
	using Microsoft.TeamFoundation.Client;

	using SmartAssembly.Attributes;

	class Program
	{
		/// <summary>
		/// Error exit code, kept apart from 1 (changes found) and 0 (no changes), which StubHelper
		/// sets.
		/// </summary>
		private const int cErrorExitCode = 2;

		static void Main(string[] args)
		{
			try
			{
				try
				{
					StubHelper helper = new StubHelper();
					helper.PerformOperation(args);
				}
				catch (Exception ex)
				{
					FileLoadException fileLoadEx = ex as FileLoadException;
					FileNotFoundException fileNotFoundEx = ex as FileNotFoundException;
					if ((fileLoadEx != null && fileLoadEx.FileName.Contains("TeamFoundation"))
						|| (fileNotFoundEx != null && fileNotFoundEx.FileName.Contains("TeamFoundation")))
					{
						Console.Out.WriteLine("Unable to access Team Foundation Source Control. It appears that the Visual Studio Team Foundation Client is not loaded on this machine.");
						Console.Out.WriteLine("If you have changed your Team Explorer installation since installing FinalBuilder Server, you may need to reinstall.");
						Environment.ExitCode = cErrorExitCode;
						return;
					}

					// Bare rethrow keeps the stack trace for the outer handlers.
					throw;
				}
			}
			catch (StubException stubEx)
			{
				Console.Out.WriteLine(stubEx.Message);
				Environment.ExitCode = cErrorExitCode;
			}
			catch (Exception ex)
			{
				Console.Out.WriteLine("An unexpected error occured:");
				Console.Out.WriteLine(ex.ToString());
				Environment.ExitCode = cErrorExitCode;
			}
		}
	}
}
