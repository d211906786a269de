using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Xml.Linq;
using SolviRia.FinalBuilderServer.Remoting;

namespace FinalBuilderServer.Tests
{
    /// <summary>
    /// Runs the log service stand-in and the build service (010) as their own processes, as the start
    /// script does, with a config pointing at the test management service, the build tool stand-in
    /// (FBCMD.exe, next to the tests) registered in a Mono file registry and the named pipes in a
    /// temp folder of their own; reaches the build service over remoting as the web does.
    /// </summary>
    public class BuildServiceFixture : ManagementFixture
    {
        public static readonly int Port = 59130 + PortOffset;
        /// <summary>Where the build service looks for update information.</summary>
        public static readonly int UpdatePort = 59150 + PortOffset;
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string DataFolder = Path.Combine(Bin, "BuildData");
        // A copy of its own, so the configuration tool's tests can write beside the test assembly.
        private static readonly string ServiceFolder = Path.Combine(DataFolder, "bin");
        private static readonly string Exe = Path.Combine(ServiceFolder, "SolviRia.FinalBuilderServer.BuildService.exe");
        private static readonly string PipeFolder = Path.Combine(Path.GetTempPath(), "FBServerTests." + Process.GetCurrentProcess().Id);
        private Process _process;
        private readonly Process _logService;

        public BuildServiceFixture()
        {
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
            Directory.CreateDirectory(ServiceFolder);
            foreach (string file in Directory.GetFiles(Bin, "*.dll").Concat(Directory.GetFiles(Bin, "*.exe")))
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
    <add key='UpdateURL' value='http://127.0.0.1:{3}/FBServer7Updates.xml' />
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
</configuration>", DataFolder, Port, 59120 + PortOffset, UpdatePort));
            string key = Path.Combine(DataFolder, "registry/LocalMachine/software/rentarel/finalbuilder/7.0");
            Directory.CreateDirectory(key);
            new XElement("values", new XElement("value", new XAttribute("name", "Directory"), new XAttribute("type", "string"), Bin)).Save(Path.Combine(key, "values.xml"));
            Directory.CreateDirectory(PipeFolder);
            ProcessStartInfo logService = Mono(Path.Combine(Bin, "LogService.exe"), "");
            logService.RedirectStandardOutput = true;
            _logService = Process.Start(logService);
            if (!_logService.StandardOutput.ReadLine().Contains("listening"))
                throw new InvalidOperationException("The log service did not start.");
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
            ProcessStartInfo info = Mono(Exe, "-console");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(DataFolder, "registry");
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

        private static ProcessStartInfo Mono(string exe, string arguments)
        {
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                WorkingDirectory = DataFolder
            };
            info.EnvironmentVariables["TMPDIR"] = PipeFolder;
            return info;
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
            _logService.Kill();
            _logService.Dispose();
            Directory.Delete(PipeFolder, true);
            base.Dispose();
        }
    }
}
