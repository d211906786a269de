using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>
    /// Mono's WinForms needs an X display even for controls that are never shown: without
    /// DISPLAY one Xvfb is started for the test process and shared by every class that needs a
    /// display. WinForms keeps its connection, so Xvfb ends with it (-terminate).
    /// </summary>
    public class DisplayFixture
    {
        static DisplayFixture()
        {
            if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            int display = 90 + Process.GetCurrentProcess().Id % 100;
            Process.Start(new ProcessStartInfo("Xvfb", ":" + display + " -screen 0 1024x768x24 -terminate") { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display);
        }
    }

    [CollectionDefinition("Display")]
    public class DisplayCollection : ICollectionFixture<DisplayFixture>
    {
    }
}
