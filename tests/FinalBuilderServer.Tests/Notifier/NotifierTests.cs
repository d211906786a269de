/*
 * These tests check the tray notifier's own logic without a web site. They cover the SOAP
 * encryption extension on SecureAuthenticate, how the context menu's project section is built for
 * each MenuLayout, painting a project item after its state changes, and deferring a poll result
 * while the menu is open. The menu tests each replace the static Settings.Default.Servers and feed
 * projects straight into a ServiceProxy. They share the Display collection so that xUnit does not
 * run them in parallel with each other.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Service;
using SoapExtensions;
using Xunit;
using ContextMenu = FinalBuilderServer.Notification.Forms.Menu.ContextMenu;
using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;

namespace FinalBuilderServer.Tests.Notifier
{
    /// <summary>The tray notifier's own rules, without the web site.</summary>
    public class NotifierTests
    {
        [Fact]
        public void SecureAuthenticateMessageIsEncryptedAndDecryptsBack()
        {
            // The attribute is read from the service method itself, so the extension is set up the
            // same way it is for the real call.
            var attribute = (EncryptionExtensionAttribute)typeof(FinalBuilderServerService).GetMethod("SecureAuthenticate")
                .GetCustomAttributes(typeof(EncryptionExtensionAttribute), false).Single();
            var extension = new EncryptionExtension();
            extension.Initialize(extension.GetInitializer(null, attribute));
            // Running once without a SOAP header and once with one shows that the body is found
            // and handled either way.
            foreach (string header in new[] { "", "<soap:Header><Client>notifier</Client></soap:Header>" })
            {
                string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" + header + "<soap:Body>"
                    + "<SecureAuthenticate xmlns=\"http://buildserver.example/FinalBuilderServer/Services\"><username>admin</username><password>secret</password></SecureAuthenticate>"
                    + "</soap:Body></soap:Envelope>";

                string encrypted = new StreamReader(extension.EncryptSoap(new MemoryStream(Encoding.UTF8.GetBytes(envelope)))).ReadToEnd();
                // The password must not appear in clear text, but the SecureAuthenticate element
                // stays readable, so only its content is encrypted.
                Assert.DoesNotContain("secret", encrypted);
                Assert.Contains("<SecureAuthenticate", encrypted);

                var document = new XmlDocument();
                // Decrypting the encrypted envelope must give back both the username and the
                // password unchanged.
                document.Load(extension.DecryptSoap(new MemoryStream(Encoding.UTF8.GetBytes(encrypted))));
                Assert.Equal("admin", document.GetElementsByTagName("username")[0].InnerText);
                Assert.Equal("secret", document.GetElementsByTagName("password")[0].InnerText);
            }
        }
    }

    [Collection("Display")]
    public class MenuLayoutTests
    {
        [Theory]
        [InlineData(MenuLayout.Normal, "Alpha,Beta,Delta,Gamma,Zeta")]
        [InlineData(MenuLayout.Hierarchical, "Tools,Web,Delta,Zeta")]
        [InlineData(MenuLayout.Filtered, "All Projects,Alpha,Beta")]
        public void ServerSectionFollowsTheLayout(MenuLayout layout, string expected)
        {
            // The filter value "web" matches projects whose group is "Web", which is why the
            // Filtered row expects Alpha and Beta.
            var server = new ServerDescription { WebSiteUrl = "http://server", MenuLayout = layout,
                Filters = new[] { new ProjectFilter("Group", StringComparisonMethod.EqualTo, "web") } };
            Settings.Default.Servers = new[] { server };
            var service = new ServiceProxy(server);
            // Under Normal, all five projects are sorted by name. Under Hierarchical, the groups
            // Tools and Web come first as entries, followed by the ungrouped projects, with
            // Delta's empty group counted as ungrouped. Under Filtered, an All Projects entry
            // comes before the matching projects.
            service.Projects = new[] {
                new ProjectInformation { Name = "Zeta" }, new ProjectInformation { Name = "Alpha", Group = "Web" },
                new ProjectInformation { Name = "Gamma", Group = "Tools" }, new ProjectInformation { Name = "Beta", Group = "Web" },
                new ProjectInformation { Name = "Delta", Group = "" } }.ToDictionary(p => p.Name);

            using (var menu = new ContextMenu())
            {
                menu.Update(service);
                var items = menu.Items.Cast<ToolStripItem>().ToList();
                Assert.Equal("http://server", items[0].Text);
                // The first item is the server URL. The project section starts after the first two
                // items and runs up to the first separator.
                Assert.Equal(expected, string.Join(",", items.Skip(2).TakeWhile(i => !(i is ToolStripSeparator)).Select(i => i.Text)));
                // The Status entry is fifth from the end, so its position depends on the fixed
                // items that follow the project section.
                Assert.Equal("&Status", items[items.Count - 5].Text);
            }
        }

        [Fact]
        public void RunningProjectThatIsSuspendedStillPaints()
        {
            var server = new ServerDescription { WebSiteUrl = "http://server" };
            Settings.Default.Servers = new[] { server };
            var service = new ServiceProxy(server);
            using (var menu = new ContextMenu())
            {
                service.Projects = new[] { new ProjectInformation { Name = "Alpha", Status = ProjectStatus.Running } }.ToDictionary(p => p.Name);
                menu.Update(service);
                // OnAnimate is not public, so it is called through reflection to advance the
                // running animation once before the project changes state.
                typeof(ContextMenu).GetMethod("OnAnimate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);

                service.Projects = new[] { new ProjectInformation { Name = "Alpha", Status = ProjectStatus.Success, IsSuspended = true } }.ToDictionary(p => p.Name);
                menu.Update(service);
                // A project that is suspended is labelled with " (Suspended)" after its name.
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Alpha (Suspended)");
                using (var bitmap = new Bitmap(item.Width, item.Height))
                using (var graphics = Graphics.FromImage(bitmap))
                    typeof(ToolStripItem).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { new PaintEventArgs(graphics, new Rectangle(Point.Empty, bitmap.Size)) });
            }
        }

        [Fact]
        public void PollWhileTheMenuIsOpenIsAppliedOnceItCloses()
        {
            var server = new ServerDescription { WebSiteUrl = "http://server" };
            Settings.Default.Servers = new[] { server };
            var service = new ServiceProxy(server);
            service.Projects = new[] { new ProjectInformation { Name = "Alpha" }, new ProjectInformation { Name = "Beta" } }.ToDictionary(p => p.Name);
            using (var form = new FormNotification())
            {
                // The form keeps the menu in a private field, which is read through reflection so
                // the test can open and close that same menu.
                var menu = (ContextMenu)typeof(FormNotification).GetField("contextMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.ServiceChanged(null, new ServiceChangedEventArgs(service));
                menu.Show(10, 10);
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Beta").ShowDropDown();

                // Taking Beta off while its submenu is open broke Mono's painting of that submenu.
                service.Projects = new[] { new ProjectInformation { Name = "Alpha" }, new ProjectInformation { Name = "Gamma" } }.ToDictionary(p => p.Name);
                // This poll drops Beta and adds Gamma while Beta's submenu is open.
                form.ServiceChanged(null, new ServiceChangedEventArgs(service));
                Application.DoEvents();
                // While the menu is open, the poll is held back, so Beta is still listed after the
                // pending events are processed.
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == "Beta");

                menu.Close();
                // Closing the menu applies the held poll, so the project section now shows exactly
                // Alpha and Gamma.
                Assert.Equal("Alpha,Gamma", string.Join(",", menu.Items.Cast<ToolStripItem>().Skip(2).TakeWhile(i => !(i is ToolStripSeparator)).Select(i => i.Text)));
            }
        }
    }
}
