/*
 * Installer that the install and uninstall commands pass to a transacted installer; it registers
 * the build service to run under LocalSystem and start automatically.
 */
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;

namespace SolviRia.FinalBuilderServer.BuildService
{
	/// <summary>
	/// RunInstaller(true) lets installer tools find this class by reflection.
	/// </summary>
	[RunInstaller(true)]
	public class BuildServiceProjectInstaller : Installer
	{
		private ServiceProcessInstaller serviceProcessInstaller;
		private System.ServiceProcess.ServiceInstaller serviceInstaller;

		#region Constructors

		public BuildServiceProjectInstaller()
		{
			CreateInstallers();
		}

		#endregion

		#region Installer Creation

		private void CreateInstallers()
		{
			// create the installers
			this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
			this.Installers.Add(this.serviceProcessInstaller);
			// 
			// serviceInstaller
			// 
			this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
			// Windows starts winmgmt before this service and will not start this one without it.
			this.serviceInstaller.ServicesDependedOn = new string[] {
				@"winmgmt"
			};
			this.serviceInstaller.Description = @"FinalBuilder Server 6 Build Service";
			this.serviceInstaller.DisplayName = @"FinalBuilder Server 6 Build Service";
			// Kept equal to BuildService.Name, which the running service reports as its
			// ServiceName.
			this.serviceInstaller.ServiceName = @"FinalBuilder Server 6 Build Service";
			this.serviceInstaller.StartType = ServiceStartMode.Automatic;
			this.Installers.Add(this.serviceInstaller);
		}

		#endregion
	}
}
