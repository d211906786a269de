/*
 * Windows service that ties service lifecycle events to ServerMain: start initialises it and then
 * starts it, while both stop and system shutdown stop it. The constructor sets the service name
 * and makes sure the event log source used by eventLog1 exists.
 */
using System.ServiceProcess;
using System.Diagnostics;
using System.ComponentModel;

namespace SolviRia.FinalBuilderServer.BuildService
{
	public class BuildService : ServiceBase
	{
		public const string Name = "FinalBuilder Server 6 Build Service";
		
		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private EventLog eventLog1;
		
		#endregion

		public BuildService()
		{
			InitializeComponent();

			ServiceName = Name;

			// Creating a source needs administrative rights; later runs find it already registered
			// and skip this step.
			if(!EventLog.SourceExists(@"FinalBuilder Server"))
			{
				EventLog.CreateEventSource(@"FinalBuilder Server", @"Application");
			}
		}

		protected override void OnStart(string[] args)
		{
			ServerMain.Initialise();
			ServerMain.Start();
		}

		protected override void OnStop()
		{
			ServerMain.Stop();
		}

		protected override void OnShutdown()
		{
			ServerMain.Stop();
		}

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.eventLog1 = new System.Diagnostics.EventLog();
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
			// 
			// eventLog1
			// 
			this.eventLog1.Log = "Application";
			this.eventLog1.Source = "FinalBuilder Server";
			((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();

		}
	}
}
