using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using SolviRia.FinalBuilderServer.Remoting;

namespace FinalBuilderServer.Tests
{
    /// <summary>
    /// Runs the build service (010) as its own process, as the start script does, with a config
    /// pointing at the test management service, and reaches it over remoting as the web does.
    /// </summary>
    public class BuildServiceFixture : ManagementFixture
    {
        public static readonly int Port = 59130 + PortOffset;
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string DataFolder = Path.Combine(Bin, "BuildData");
        // A copy of its own, so the configuration tool's tests can write beside the test assembly.
        private static readonly string ServiceFolder = Path.Combine(DataFolder, "bin");
        private static readonly string Exe = Path.Combine(ServiceFolder, "SolviRia.FinalBuilderServer.BuildService.exe");
        private Process _process;

        public BuildServiceFixture()
        {
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
            Directory.CreateDirectory(ServiceFolder);
            foreach (string file in new[] { "*.dll", "*.exe", "*.dll.config", "*.so" }.SelectMany(pattern => Directory.GetFiles(Bin, pattern)))
                File.Copy(file, Path.Combine(ServiceFolder, Path.GetFileName(file)));
            File.WriteAllText(Exe + ".config", string.Format(
@"<?xml version='1.0' encoding='utf-8'?>
<configuration>
  <appSettings>
    <add key='UseServiceCredentials' value='true' />
    <add key='DataFileLocation' value='{0}' />
    <add key='ProjectLogLocation' value='{0}/Logs' />
    <add key='ManagementServiceHostName' value='127.0.0.1' />
    <add key='ManagementServicePort' value='{2}' />
  </appSettings>
  <system.runtime.remoting>
    <application>
      <channels>
        <channel ref='tcp' port='{1}' bindTo='127.0.0.1'>
          <serverProviders><formatter ref='binary' typeFilterLevel='Full' /></serverProviders>
        </channel>
      </channels>
    </application>
  </system.runtime.remoting>
</configuration>", DataFolder, Port, 59120 + PortOffset));
            ChannelServices.RegisterChannel(new TcpChannel(0), false);
            RemotingConfiguration.RegisterWellKnownClientType(typeof(IFBServerManager), string.Format("tcp://127.0.0.1:{0}/FBServerManager.rem", Port));
            Start();
        }

        public static IFBServerManager Server
        {
            get { return RemotingHelper.CreateProxy<IFBServerManager>(); }
        }

        public void Start()
        {
            var info = new ProcessStartInfo("mono", "\"" + Exe + "\" -console")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                WorkingDirectory = DataFolder
            };
            _process = Process.Start(info);
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
            throw new InvalidOperationException("The build service did not start.");
        }

        /// <summary>Enter stops the console service, as a user would.</summary>
        public void Stop()
        {
            _process.StandardInput.WriteLine();
            if (!_process.WaitForExit(30000))
                _process.Kill();
            _process.Dispose();
        }

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }
    }
}
