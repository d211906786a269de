/*
 * Starts the notification client once per named mutex, wires global exception dialogs, builds the
 * notification and status forms, and starts polling the registered servers. Whenever settings
 * change, LoadSettings stops polling, refills the registry and restarts polling. Service changes
 * from the poller are marshalled onto each form's UI thread with Invoke. The message loop runs on
 * the notification form, and once it ends polling is stopped and the poller disposed before the
 * mutex is released.
 */
using SolviRia.FinalBuilderServer.Notification.Properties;
using System;
using System.Threading;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Logging;
using FinalBuilderServer.Notification.Command;
using FinalBuilderServer.Notification.Configuration;
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FinalBuilderServer.Notification
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, UInt32 uFlags);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        const int SW_SHOWNOACTIVATE = 4;
        const int HWND_TOPMOST = -1;
        const UInt32 SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Shows the form without taking focus and pins it above non-topmost windows at its current
        /// bounds, so the active window keeps the input focus.
        /// </summary>
        internal static void ShowFormNonActivated(Form form)
        {
            try
            {
                ShowWindow(form.Handle, SW_SHOWNOACTIVATE);
                // SetWindowPos repeats the form's own position and size, so only the z-order
                // changes, and SWP_NOACTIVATE keeps the form from gaining focus.
                SetWindowPos(form.Handle.ToInt32(), HWND_TOPMOST, form.Left, form.Top, form.Width, form.Height, SWP_NOACTIVATE);
            }
            catch (TypeLoadException)
            {
                // No user32 (Mono on Linux: DllNotFound or EntryPointNotFound): a plain topmost window.
                form.TopMost = true;
                form.Show();
            }
        }
    }

    public static class Program
    {
        #region public static properties
        internal static ServicePoller ServicePolling { get; private set; }
        internal static FormNotification NotificationForm { get; private set; }
        internal static FormStatus StatusForm { get; private set; }
        #endregion

        #region private static fields
        private static EventHandler<ServiceChangedEventArgs> _updateMethod = null;
        private static EventHandler<ServiceChangedEventArgs> _statusFormUpdateMethod = null;
        static Object _loadingSyncLock = new Object();
        #endregion

        [STAThread]
        public static void Main()
        {
            Boolean createdNew;
            Mutex mutex = null;
            try
            {
                // Requests initial ownership of a named mutex; createdNew is false when another
                // process already holds that name, and then this run skips everything and only
                // closes its handle in the finally block.
                mutex = new Mutex(true, "FinalBuilderServer_Notification",out createdNew);
                if (createdNew)
                {
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                    // CatchException sends UI thread exceptions to Application_ThreadException; it
                    // must be set before any control is created, which is why the forms are built
                    // after it.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    //Fix to allow self signed SSL certificates to work
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateCheck;
                    Settings.Default.Changed += new EventHandler(Settings_Changed);
                    NotificationForm = new FormNotification();
                    // Placed off-screen at -100,-100, since Application.Run will make this form
                    // visible.
                    NotificationForm.Location = new Point(-100, -100);
                    StatusForm = new FormStatus();
                    // Reading Handle forces each window handle to exist now, which Invoke needs
                    // when the poller reports a change before the form has been shown.
                    IntPtr formHandle = StatusForm.Handle;
                    formHandle.ToString();
                    IntPtr handle = NotificationForm.Handle;
                    handle.ToString();
                    _updateMethod = new EventHandler<ServiceChangedEventArgs>(NotificationForm.ServiceChanged);
                    _statusFormUpdateMethod = new EventHandler<ServiceChangedEventArgs>(StatusForm.Handle_ServiceChanged);
                    ServicePolling = new ServicePoller();
                    // The using disposes the poller after the message loop ends, following the
                    // explicit Stop.
                    using (ServicePolling)
                    {
                        ServicePolling.ServiceChanged += new EventHandler<ServiceChangedEventArgs>(ServicePolling_ServiceChanged);
                        LoadSettings();
                        // With no servers configured, the options dialog opens before the message
                        // loop starts.
                        if (Settings.Default.Servers == null || Settings.Default.Servers.Length == 0)
                        {
                            //there are no servers set, show the config dialog
                            Command.Command.Execute<CommandOpenOptionsDialog>();
                        }
                        Application.Run(NotificationForm);
                        ServicePolling.Stop();
                    }
                    mutex.ReleaseMutex();
                }
                GC.KeepAlive(mutex);//don't let it GC until the application has shutdown

            }
            finally
            {
                if (mutex != null)
                {
                    mutex.Close();
                }
            }
        }

        private static bool CertificateCheck(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true; //trust all SSL certificates
        }

        private static void CurrentDomain_UnhandledException(object sender,UnhandledExceptionEventArgs e)
        {
            // Only Exception objects get a dialog; any other thrown object is ignored.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                using (FormException form = new FormException(ex))
                {
                    form.ShowDialog();
                }//else its not an exception
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            using (FormException form = new FormException(e.Exception))
            {
                form.ShowDialog();
            }
        }

        #region private methods
        private static void LoadSettings()
        {
            // Upgrade carries settings over from a previously installed version; the flag is
            // cleared and saved so this happens only once.
            if (Settings.Default.UpdateRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpdateRequired = false;
                Settings.Default.Save();
            }
            // Polling is stopped before the registry is cleared and refilled, and it is started
            // again with the configured interval only after all servers are registered.
            ServicePolling.Stop();
            ServiceRegistry.Instance.Clear();

            ServerDescription[] descriptions = Settings.Default.Servers;
            if (descriptions != null)
            {
                foreach (ServerDescription description in descriptions)
                {
                    ServiceRegistry.Instance.Register(description);
                }//foreach
            }
            //start the service polling after everything is set
            ServicePolling.Start(Settings.Default.ServicePollInterval);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Every settings change reruns LoadSettings, restarting polling with the current server
        /// list and interval.
        /// </summary>
        static void Settings_Changed(object sender, EventArgs e)
        {
            LoadSettings();
        }

        static void ServicePolling_ServiceChanged(object sender, ServiceChangedEventArgs e)
        {
            // Invoke runs each form's handler on that form's UI thread and blocks until it
            // returns, the notification form first, then the status form.
            NotificationForm.Invoke(_updateMethod, new object[]{sender,e});
            StatusForm.Invoke(_statusFormUpdateMethod, new object[] { sender, e });
        }
        #endregion

        /// <summary>
        /// Reads the file version attribute of the assembly that contains Program, or returns an
        /// empty string when the assembly has none.
        /// </summary>
        internal static string GetProductVersion()
        {
            Assembly assembly = Assembly.GetAssembly(typeof(Program));
            AssemblyFileVersionAttribute attr = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            if (attr != null)
            {
                return attr.Version;
            }
            return String.Empty;
        }
    }
}
