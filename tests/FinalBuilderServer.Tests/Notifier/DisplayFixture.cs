using System;
using System.Diagnostics;
using Xunit;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>
    /// Mono's WinForms needs an X display even for controls that are never shown, and keeps its
    /// connection: without DISPLAY one Xvfb is started for the whole test process, on a free
    /// display, and stopped by its shell once the process has gone.
    /// </summary>
    public class DisplayFixture
    {
        static DisplayFixture()
        {
            if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            Process xvfb = Process.Start(new ProcessStartInfo("sh", "-c \"Xvfb -displayfd 1 -nolisten tcp -screen 0 1024x768x24 & while kill -0 "
                + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $!\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
        }
    }

    [CollectionDefinition("Display")]
    public class DisplayCollection : ICollectionFixture<DisplayFixture>
    {
    }
}
