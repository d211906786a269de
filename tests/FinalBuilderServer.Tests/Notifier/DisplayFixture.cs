using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>
    /// Mono's WinForms needs an X display even for controls that are never shown: without
    /// DISPLAY an Xvfb is started for the collection.
    /// </summary>
    public class DisplayFixture : IDisposable
    {
        private readonly Process _xvfb;

        public DisplayFixture()
        {
            if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            int display = 90 + Process.GetCurrentProcess().Id % 100;
            _xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + display + " -screen 0 1024x768x24") { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display);
        }

        public void Dispose()
        {
            if (_xvfb != null)
                _xvfb.Kill();
        }
    }

    [CollectionDefinition("Display")]
    public class DisplayCollection : ICollectionFixture<DisplayFixture>
    {
    }
}
