using System.Collections;
using System.Configuration.Install;

namespace SolviRia.FinalBuilderServer.BuildService
{
	/// <summary>
	/// This applies a custom service name to the assembly
	/// </summary>
	public static class BuildServiceInstaller
	{
		/// <summary>
		/// Install the service
		/// </summary>
		public static void Install(string ServicePath)
		{
			using (TransactedInstaller serviceInstaller = new TransactedInstaller())
			{
				serviceInstaller.Installers.Add(new BuildServiceProjectInstaller());
				// Tells the installers which executable the service registration points to.
				string AssemblyPath = string.Format("/assemblypath={0}", ServicePath);
				string[] args = new string[] { AssemblyPath };
				// A null log file path means no install log file is written.
				serviceInstaller.Context = new InstallContext(null, args);

				// Install fills this with the state to undo, and Rollback reads it back if a step
				// fails.
				Hashtable savedState = new Hashtable();

				try
				{
					// This will capture the state of the computer
					// before the service was actually installed
					// in case we need to rollback.
					serviceInstaller.Install(savedState);
				}
				catch
				{
					// To Rollback the state
					serviceInstaller.Rollback(savedState);
					// Rethrown so Main prints the failure instead of the success message.
					throw;
				}
			}
		}

		public static void Uninstall(string ServicePath)
		{
			using (TransactedInstaller serviceInstaller = new TransactedInstaller())
			{
				serviceInstaller.Installers.Add(new BuildServiceProjectInstaller());
				string AssemblyPath = string.Format("/assemblypath={0}", ServicePath);
				string[] args = new string[] { AssemblyPath };
				serviceInstaller.Context = new InstallContext(null, args);
				try
				{
					serviceInstaller.Uninstall(null);
				}
				catch
				{
					throw;
				}
			}
		}
	}
}
