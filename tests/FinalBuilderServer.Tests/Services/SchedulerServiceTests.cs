/*
 * Checks two background jobs the scheduler runs once the build service is up: fetching update
 * information from a configured address, and registering this machine with the licence service.
 * The update test answers every request from a local HttpListener on
 * BuildServiceFixture.UpdatePort with fixed XML. It restarts the shared service so that the
 * start-up check reaches this listener. Both tests poll with a limit because the service does this
 * work after start without signalling when it is done.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Services
{
    /// <summary>The scheduler's update check and server registration, as the running service does them.</summary>
    [Collection("Services")]
    public class SchedulerServiceTests
    {
        private readonly BuildServiceFixture _services;

        public SchedulerServiceTests(BuildServiceFixture services)
        {
            _services = services;
        }

        [Fact]
        public void ChecksTheConfiguredUpdateAddressAtStart()
        {
            const string updates =
@"<FBServerUpdateInfo><CurrentVersion major='1'/><Versions>
  <Version major='1' currentbuild='1.0.0.7' url='http://127.0.0.1/download'><Changes><Change>Faster builds</Change></Changes></Version>
</Versions></FBServerUpdateInfo>";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", BuildServiceFixture.UpdatePort));
                listener.Start();
                // Gives every request the same body while the listener runs; as a background
                // thread it never keeps the test process alive.
                new Thread(() =>
                {
                    byte[] body = Encoding.UTF8.GetBytes(updates);
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                // Restarting makes the service run its start-up update check while the listener is
                // answering.
                _services.Stop();
                _services.Start();

                UpdateInformation update = null;
                // Up to 100 tries with a 100 ms sleep after each, about 10 s in all, until
                // CheckForUpdates returns a result.
                for (int i = 0; i < 100 && update == null; i++, Thread.Sleep(100))
                    update = BuildServiceFixture.Server.CheckForUpdates();
                Assert.True(update.UpdateAvailable);
                Assert.Equal("1.0.0.7", update.LatestVersion);
                Assert.Equal("Faster builds", update.Changes.Single());
            }
            // A start without the update site leaves "no update" for the tests after this one.
            _services.Stop();
            _services.Start();
        }

        [Fact]
        public void RegistersTheServerWithTheLicenceService()
        {
            string[] servers = null;
            // Polls for about 10 s until this machine's name shows up among the registered
            // servers.
            for (int i = 0; i < 100 && (servers == null || !servers.Contains(Environment.MachineName)); i++, Thread.Sleep(100))
                ManagementFixture.Use<ILicenseService>(s => servers = s.GetRegisteredServers());
            Assert.Contains(Environment.MachineName, servers);
        }
    }
}
