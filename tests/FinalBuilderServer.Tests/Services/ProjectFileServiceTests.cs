/*
 * Tests project file handling on the shared build service through IFBServerManager: uploading
 * bytes, registering a file already on disk, listing, downloading, deleting, and reading a
 * project's variables. Each test logs in through ManagementFixture to get a token. It reaches the
 * server through BuildServiceFixture.Server and writes ProjectXml in some form. The Services
 * collection keeps these tests from running alongside other tests that use the same service.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using Xunit;

namespace FinalBuilderServer.Tests.Services
{
    /// <summary>Project files and the variables read from them, through IFBServerManager.</summary>
    [Collection("Services")]
    public class ProjectFileServiceTests
    {
        /// <summary>
        /// A minimal project with an author and two variables. Only Target is a plain variable and
        /// Today is marked IsMacro, so the variable lists below hold one entry without macros and
        /// two with them.
        /// </summary>
        private const string ProjectXml =
@"<VSXML><Object Class='TFBProject'><Property name='ProjectAuthor'>Ann</Property>
  <Object Class='TFBVariablesCollection'>
    <Object Class='TFBVariable'><Property name='Name'>Target</Property><Property name='DefaultValue'>Debug</Property><Property name='Comment'>Configuration</Property></Object>
    <Object Class='TFBVariable'><Property name='Name'>Today</Property><Property name='IsMacro'>true</Property></Object>
  </Object></Object></VSXML>";

        private static IFBServerManager Server
        {
            get { return BuildServiceFixture.Server; }
        }

        [Fact]
        public void UploadsRegistersListsDownloadsAndDeletesProjectFiles()
        {
            string token = ManagementFixture.Login("admin", "admin");
            byte[] content = Encoding.UTF8.GetBytes(ProjectXml);
            // Upload by name with raw content; the download below must give back these exact
            // bytes.
            Server.AddProjectFile(token, "Uploaded.fbp7", content);
            string registered = Path.Combine(BuildServiceFixture.DataFolder, "Registered.fbp7");
            File.WriteAllText(registered, ProjectXml);
            // The one-argument overload registers a path already on disk, so the listing knows
            // this file by its full path and the upload by its bare name.
            Server.AddProjectFile(token, registered);

            ProjectFileCollection files = Server.GetProjectFilesCollection(false);
            Assert.Equal("Ann", files["Uploaded.fbp7"].Author);
            Assert.True(files.Contains(registered));
            Assert.Equal(content, Server.GetProjectFile(token, "Uploaded.fbp7"));

            Server.DeleteProjectFile(token, "Uploaded.fbp7");
            Assert.False(Server.GetProjectFilesCollection(false).Contains("Uploaded.fbp7"));
            // Once the file is deleted, the download throws FileNotFoundException instead of
            // returning empty content.
            Assert.Throws<FileNotFoundException>(() => Server.GetProjectFile(token, "Uploaded.fbp7"));
        }

        [Fact]
        public void AnUploadReplacesALongerFileLeftInTheProjectFilesFolder()
        {
            string token = ManagementFixture.Login("admin", "admin");
            string folder = Path.Combine(BuildServiceFixture.DataFolder, "ProjectFiles");
            Directory.CreateDirectory(folder);
            // The leftover file is twice as long as the upload. If the upload only wrote over the
            // start of it, the extra tail would remain and the download would not equal content.
            File.WriteAllText(Path.Combine(folder, "Left.fbp7"), ProjectXml + ProjectXml);
            byte[] content = Encoding.UTF8.GetBytes(ProjectXml);
            Server.AddProjectFile(token, "Left.fbp7", content);

            Assert.Equal(content, Server.GetProjectFile(token, "Left.fbp7"));
        }

        [Fact]
        public void ReadsProjectVariablesFromACompressedProjectFile()
        {
            string token = ManagementFixture.Login("admin", "admin");
            // ToArray is read after the archive's using block has disposed it. Disposing writes
            // the zip's central directory, so the bytes form a complete archive, and a
            // MemoryStream still returns its bytes after being closed.
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("Zipped.fbp7").Open()))
                writer.Write(ProjectXml);
            Server.AddProjectFile(token, "Zipped.fbz7", zip.ToArray());
            // The project points at the .fbz7 upload, and its variables are read from the .fbp7
            // entry packed inside it.
            Server.AddProject(token, "Zipped", "", "Files", "Zipped.fbz7", false, true, 10, false, 0, "", "");

            VariableInformation target = Server.GetProjectVariables("Zipped", false).Single();
            Assert.Equal(new[] { "Target", "Debug", "Configuration" }, new[] { target.Name, target.DefaultValue, target.Comment });
            // Passing true includes the macro variable Today, giving 2 entries against the single
            // one above.
            Assert.Equal(2, Server.GetProjectVariables("Zipped", true).Length);
        }
    }
}
