/*
 * Tests drive the web site's project pages with a Browser logged on as admin, posting form fields
 * named under the content prefix P. Each result is then checked through the build service's
 * IFBServerManager or the users service, not only in the returned HTML. Helpers upload a small
 * project file and add a project to the service, read a project back, and wait for a build to
 * finish so its variables can be listed. Another helper locates a project's status control on the
 * detailed dashboard. Tests that need a project add one under a name of their own, because the
 * collection shares one service and a single admin token between tests.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Mail.Notifications;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;
using SolviRia.FinalBuilderServer.Triggers;
using Xunit;

namespace FinalBuilderServer.Tests.Web
{
    /// <summary>The project pages as the default user works them, checked against the build service.</summary>
    [Collection("Services")]
    public class ProjectPagesTests : IClassFixture<WebSiteFixture>
    {
        /// <summary>
        /// Prefix of the form names the pages give controls inside the main content placeholder; a
        /// control id appended to it gives the field name to post, and the same prefix with
        /// underscores appears in HTML ids.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolderMain$";
        /// <summary>
        /// A desktop browser user-agent string; EmptyRequiredFieldHasItsClientValidationMessage
        /// sets it so the page is served as to a browser that runs client-side validation, whose
        /// script the test then looks for in the markup.
        /// </summary>
        internal const string UpLevel = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";

        /// <summary>
        /// Lazy runs the admin login only on the first read of Token and only once, so every test
        /// of the class posts with the same token.
        /// </summary>
        private static readonly Lazy<string> Login = new Lazy<string>(() => ManagementFixture.Login("admin", "admin"));

        private static string Token
        {
            get { return Login.Value; }
        }

        /// <summary>
        /// Each call creates and logs on a new Browser as admin, so no test works from a page
        /// another test left behind.
        /// </summary>
        private static Browser Admin()
        {
            var browser = new Browser();
            browser.LogOn("admin", "admin", "/About.aspx");
            return browser;
        }

        /// <summary>A project file in the product's XML form declaring Target and Greeting, with stand-in build lines.</summary>
        private static string ProjectFile(params string[] lines)
        {
            // Builds the XML text of a project declaring the variables Target and Greeting, then
            // appends the given lines one per line before the closing root tag. For example,
            // ProjectFile("action Compile") ends with "</Object></Object>\naction
            // Compile\n</VSXML>\n", and with no lines only a newline precedes the closing tag. A
            // download is later compared with this exact text.
            return "<?xml version=\"1.0\"?>\n<VSXML>\n<Object Class=\"TFBProject\"><Property name=\"ProjectNotes\">Web test</Property>\n<Object Class=\"TFBVariablesCollection\">\n"
                + "<Object Class=\"TFBVariable\"><Property name=\"Name\">Target</Property></Object>\n"
                + "<Object Class=\"TFBVariable\"><Property name=\"Name\">Greeting</Property></Object>\n</Object></Object>\n"
                + string.Join("\n", lines) + "\n</VSXML>\n";
        }

        /// <summary>
        /// Adds the file to the service as &lt;name&gt;.fbp7 first, because the project added next
        /// refers to that file name; the definition returned is read fresh through GetProject.
        /// </summary>
        private static ProjectDef AddProject(string name)
        {
            BuildServiceFixture.Server.AddProjectFile(Token, name + ".fbp7", Encoding.UTF8.GetBytes(ProjectFile("action Compile")));
            BuildServiceFixture.Server.AddProject(Token, name, "", "", name + ".fbp7", false, true, 10, false, 0, "", "");
            return Project(name);
        }

        private static ProjectDef Project(string name)
        {
            return BuildServiceFixture.Server.GetProject(Token, name);
        }

        /// <summary>Waits for the project's build to end and returns its variables as "Name = Value".</summary>
        private static string[] BuildVariables(string name)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Loops while the project is queued or running, or while its history still holds no
            // build; the third check keeps the loop going when the started build is neither queued
            // nor recorded yet.
            while (BuildServiceFixture.Server.IsProjectQueued(name) || Project(name).IsRunning || BuildServiceFixture.Server.GetBuildHistory(name, false, 1, 1).Count == 0)
            {
                // The 30-second limit is checked before each 250 ms sleep, so a build that never
                // ends fails the test instead of hanging it.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(250);
            }
            // Reads the history again with the same arguments as the loop's last check; Single
            // throws if that page does not hold exactly one build.
            string buildId = BuildServiceFixture.Server.GetBuildHistory(name, false, 1, 1).Items.Single().BuildID;
            // Each variable's ToString gives the text the tests search for, such as "Target =
            // Release".
            return BuildServiceFixture.Server.GetBuildVariables(name, buildId).Select(v => v.ToString()).ToArray();
        }

        /// <summary>The dashboard in the detailed view; returns the prefix of the project's status control.</summary>
        private static string DetailedStatus(Browser admin, string name)
        {
            admin.Get("Default.aspx");
            // The view drop-down posts back as its own event target, which switches the dashboard
            // to the Detailed view that holds the status controls.
            admin.Post(P + "DropDownListView", "Detailed", "__EVENTTARGET", P + "DropDownListView");
            // Captures the id of the status control whose project label text starts with the name
            // and is followed by a space or a tag; the trailing [ <] keeps PgSuspended from
            // matching a label such as PgSuspendedOld.
            string id = Regex.Match(admin.Page, "id=\"([^\"]*BuildStatusControl\\d+)_LabelProject\">" + name + "[ <]").Groups[1].Value;
            Assert.NotEmpty(id);
            // Turns the HTML id into the posted name prefix by swapping each underscore for '$',
            // for example ctl00_ContentPlaceHolderMain_X becoming ctl00$ContentPlaceHolderMain$X.
            return id.Replace('_', '$');
        }

        [Fact]
        public void BrowserCreatedProjectWithATimeTriggerBuildsWithThePromptedValue()
        {
            Browser admin = Admin();
            admin.Get("ManageProjectFiles.aspx");
            admin.FileName = "PgBrowser.fbp7";
            // The upload comes first, so the new file is offered in the project file list of the
            // edit page.
            admin.PostFile(P + "FileUploadProjectFile", ProjectFile("action Compile"), P + "btnUpload", "Upload");
            admin.Get("ProjectEdit.aspx");
            admin.Post(P + "txtProjectName", "PgBrowser", P + "cbProjectFile", "PgBrowser.fbp7", P + "btnSave", "Add");
            // Adding redirects to the new project's edit page, which the following posts then work
            // on.
            Assert.Equal("/ProjectEdit.aspx?ProjectName=PgBrowser", admin.Uri.PathAndQuery);

            // A link button posts with its control name as __EVENTTARGET; this one opens the
            // variable editor for the project.
            admin.Post("__EVENTTARGET", P + "edtProjectVariables$SecureLinkButtonAddVariable");
            // Prompt type "0" is checked below as VariablePromptType.Text, with Debug as the saved
            // value.
            admin.Post(P + "DropDownListVariables", "Target", P + "TextBoxValue", "Debug", P + "CheckBoxPrompt", "on", P + "DropDownListPromptType", "0", P + "ButtonSave", "OK");
            admin.Post("__EVENTTARGET", P + "SecureLinkButtonAddTrigger");
            // No trigger type is posted; the saved trigger is checked as a TimeTrigger below, and
            // the page must show the 03:15 schedule.
            admin.Post(P + "txtTriggerName", "Nightly", P + "triggerControl$cbHour", "03", P + "triggerControl$cbMinute", "15", P + "btnSave", "Add");
            Assert.Contains("Trigger every day at 03:15.", admin.Page);
            ProjectDef project = Project("PgBrowser");
            Assert.IsType<TimeTrigger>(project.Triggers.Single());
            Assert.Equal(VariablePromptType.Text, project.VariablesToSet["Target"].Prompt.PromptType);

            string status = DetailedStatus(admin, "PgBrowser");
            // The prompt control's field name is generated, so it is taken from the form as the
            // only key under the status control's start prompt.
            string prompt = admin.Form().Keys.Single(k => k.StartsWith(status + "$ProjectStartPrompt$VariablePromptControl$"));
            // Starting from the dashboard with the prompted Release must override the saved Debug
            // value, as the build's variables show.
            admin.Post(prompt, "Release", "__EVENTTARGET", status + "$ProjectStartPrompt$LinkButtonStart");
            Assert.Contains("Target = Release", BuildVariables("PgBrowser"));
        }

        [Fact]
        public void ProjectEditSavesANewGroupTimeoutAndAccount()
        {
            AddProject("PgEdited");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgEdited");
            // The group is added in its own postback first, so the save below can store the
            // project under it.
            admin.Post(P + "TextBoxNewGroup", "Nightly", "__EVENTTARGET", P + "LinkButtonAddGroup");
            // Impersonation is a radio group posted under its bare name, without the prefix P.
            admin.Post(P + "txtDescription", "Edited", P + "CheckBoxTimeout", "on", P + "TextBoxTimeout", "30", P + "Impersonation", "RadioButtonSpecifyImpersonation",
                P + "TextBoxUsername", "builder", P + "TextBoxPassword", "secret", P + "btnSave", "Save");
            // A successful save redirects to the dashboard.
            Assert.EndsWith("/Default.aspx", admin.Uri.AbsolutePath);

            ProjectDef project = Project("PgEdited");
            // Compares all four saved values in one assertion; the timeout must come back as the
            // number 30.
            Assert.Equal(new object[] { "Edited", "Nightly", 30, "builder" }, new object[] { project.Description, project.Group, project.BuildTimeOut, project.ImpersonationUsername });
            admin.Get("ProjectEdit.aspx?ProjectName=PgEdited");
            // Reloading the edit page checks that the form is filled from the saved project.
            Assert.Equal("Edited", admin.Form()[P + "txtDescription"]);
            Assert.Equal("Nightly", admin.Form()[P + "DropDownListGroups"]);
        }

        [Fact]
        public void EmptyProjectNameShowsItsValidationMessage()
        {
            AddProject("PgNameless");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgNameless");
            // The required-name validator stops the save, so the description stays the empty
            // string AddProject gave it.
            admin.Post(P + "txtProjectName", "", P + "txtDescription", "Unsaved", P + "btnSave", "Save");
            Assert.Contains("A project name is required.", admin.Page);
            Assert.Equal("", Project("PgNameless").Description);
        }

        [Fact]
        public void VariableEditSetsASpecialValueAndADropDownPrompt()
        {
            AddProject("PgVariables");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgVariables");
            admin.Post("__EVENTTARGET", P + "edtProjectVariables$SecureLinkButtonAddVariable");
            // Target gets the special value BuildStartedBy instead of a literal; the build below
            // must resolve it to the user who started it.
            admin.Post(P + "DropDownListVariables", "Target", P + "CheckBoxSpecialType", "on", P + "DropDownSpecialTypes", "BuildStartedBy", P + "ButtonSave", "OK");
            admin.Post("__EVENTTARGET", P + "edtProjectVariables$SecureLinkButtonAddVariable");
            // Prompt type "2" is checked below as VariablePromptType.DropDownList, with the
            // available values given one per line.
            admin.Post(P + "DropDownListVariables", "Greeting", P + "CheckBoxPrompt", "on", P + "DropDownListPromptType", "2", P + "TextBoxAvailableValues", "Hi\r\nHello", P + "ButtonSave", "OK");

            // Edit$1 opens the grid row at index 1, which must be Greeting, since its values are
            // the ones read back.
            admin.Post("__EVENTTARGET", P + "edtProjectVariables$gvSetProjVariables", "__EVENTARGUMENT", "Edit$1");
            Assert.EndsWith("Hi\r\nHello", admin.Form()[P + "TextBoxAvailableValues"]);
            VariablePrompt greeting = Project("PgVariables").VariablesToSet["Greeting"].Prompt;
            Assert.Equal(new object[] { VariablePromptType.DropDownList, "Hi\r\nHello" }, new object[] { greeting.PromptType, greeting.Values });
            // The build is started with the admin token, so BuildStartedBy must resolve to admin.
            BuildServiceFixture.Server.StartProject(Token, "PgVariables", false);
            Assert.Contains("Target = admin", BuildVariables("PgVariables"));
        }

        [Fact]
        public void NewProjectFileButtonComesBackToAProjectWithAnAmpersandInItsName()
        {
            // The name holds '&', ' ' and '#', so it must be URL-encoded in a query string;
            // unencoded, '&' would end the ProjectName value and '#' would start a fragment.
            AddProject("Pg&Files #1");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=" + WebUtility.UrlEncode("Pg&Files #1"));
            // New leaves the edit page for the project file manager, and its OK must lead back to
            // the same project.
            admin.Post(P + "btnNewProject", "New");
            Assert.EndsWith("/ManageProjectFiles.aspx", admin.Uri.AbsolutePath);
            admin.Post(P + "ButtonOK", "OK");
            Assert.Equal("Pg&Files #1", admin.Form()[P + "txtProjectName"]);
        }

        [Fact]
        public void CloneCopiesTheProjectAndDeleteRemovesIt()
        {
            AddProject("PgOriginal");
            // The variable is added through the service so the clone can be checked for a copy of
            // it.
            BuildServiceFixture.Server.AddProjectVariable(Token, "PgOriginal", new VariableDef("Target", "Debug", true));
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgOriginal");
            // Cloning lands on the clone's edit page, so the delete link below removes PgClone and
            // leaves PgOriginal.
            admin.Post(P + "TextBoxClonedProjectName", "PgClone", P + "ButtonClone", "Clone");
            Assert.Equal("PgClone", admin.Form()[P + "txtProjectName"]);
            Assert.Equal("Debug", Project("PgClone").VariablesToSet["Target"].Value);

            admin.Post("__EVENTTARGET", P + "LinkButtonDelete");
            Assert.EndsWith("/Default.aspx", admin.Uri.AbsolutePath);
            // GetProject reports a deleted project by throwing ProjectNotFoundException.
            Assert.Throws<ProjectNotFoundException>(() => Project("PgClone"));
        }

        [Fact]
        public void ResetHistoryDeletesTheBuildsThatHistoryListed()
        {
            AddProject("PgHistory");
            // Runs one build and waits for it, so the history page has a build to list and the
            // reset has one to delete.
            BuildServiceFixture.Server.StartProject(Token, "PgHistory", false);
            BuildVariables("PgHistory");
            Browser admin = Admin();
            admin.Get("ProjectHistory.aspx?ProjectName=PgHistory");
            string buildId = BuildServiceFixture.Server.GetBuildHistory("PgHistory", false, 1, 1).Items.Single().BuildID;
            // The history page links the build's log, with '&' HTML-encoded as &amp; in the
            // markup.
            Assert.Contains("BuildLog.aspx?ProjectName=PgHistory&amp;BuildID=" + buildId, admin.Page);

            admin.Get("ProjectEdit.aspx?ProjectName=PgHistory");
            admin.Post("__EVENTTARGET", P + "LinkButtonResetHistory");
            // TotalCount counts all builds rather than one page, so zero means every build was
            // removed.
            Assert.Equal(0, BuildServiceFixture.Server.GetBuildHistory("PgHistory", false, 1, 10).TotalCount);
            Assert.Contains("The project has not been built.", admin.Get("ProjectHistory.aspx?ProjectName=PgHistory"));
        }

        [Theory]
        [InlineData("Accurev Trigger", "TextBoxDepotName", "depot")]
        [InlineData("Bazaar Trigger", "txtRepositoryLocation", "/repo", "txtExecutablePath", "/usr/bin/bzr")]
        [InlineData("Borland StarTeam Trigger", "txtSTCMDPath", "/usr/bin/stcmd", "txtServerName", "starteam")]
        [InlineData("Git Trigger", "TextBoxExecLocation", "/usr", "TextBoxRepoLocation", "/repo")]
        [InlineData("Mercurial Trigger", "txtRepositoryLocation", "/repo", "txtExecutablePath", "/usr/bin/hg")]
        [InlineData("Perforce Trigger", "txtServer", "p4:1666")]
        [InlineData("Plastic SCM Trigger", "txtWorkspaceLocation", "ws", "txtExePath", "/usr/bin/cm")]
        [InlineData("Project Completion Trigger")]
        [InlineData("Run Process Trigger", "txtProcessName", "/bin/true", "chkExitCode", "on", "txtEditCode", "1")]
        [InlineData("Script Based Trigger", "TextBoxOnExecuteScript", "pass")]
        [InlineData("Subversion Trigger", "txtSvnPath", "host/repo")]
        [InlineData("Surround SCM Trigger", "txtRepository", "repo", "txtSurroundInstall", "/opt/sscm")]
        [InlineData("Time Trigger", "cbHour", "04")]
        [InlineData("Vault Trigger", "txtRepositoryName", "vault")]
        [InlineData("Visual SourceSafe Trigger", "txtUsername", "ss")]
        [InlineData("Visual Studio Team System Trigger", "txtServer", "tfs", "txtPath", "$/p")]
        public void EveryTriggerEditorAddsItsTrigger(string type, params string[] fields)
        {
            // Spaces are dropped from the display name so each row gets its own project, for
            // example PgTriggersGitTrigger.
            string projectName = "PgTriggers" + type.Replace(" ", "");
            AddProject(projectName);
            Browser admin = Admin();
            admin.Get("TriggerEdit.aspx?Add=true&ProjectName=" + projectName);
            // Choosing a type posts back with the drop-down as event target, which swaps that
            // type's editor in under triggerControl.
            admin.Post(P + "cbTriggerTypes", type, "__EVENTTARGET", P + "cbTriggerTypes");
            // The fields come in name/value pairs: an even index is a control id and gets P plus
            // "triggerControl$" in front, while an odd index is that control's value. For Git
            // Trigger, this gives P + "triggerControl$TextBoxExecLocation" = "/usr" and P +
            // "triggerControl$TextBoxRepoLocation" = "/repo". The name, the active box and the Add
            // button follow.
            admin.Post(fields.Select((f, i) => i % 2 == 0 ? P + "triggerControl$" + f : f).Concat(new[] { P + "txtTriggerName", "Watch", P + "cbActive", null, P + "btnSave", "Add" }).ToArray());
            // Saving returns to the project's edit page.
            Assert.Equal("/ProjectEdit.aspx?ProjectName=" + projectName, admin.Uri.PathAndQuery);

            TriggerDef trigger = Project(projectName).Triggers.Single();
            Assert.Equal(type, trigger.DisplayName);
            admin.Get("TriggerEdit.aspx?ProjectName=" + projectName + "&Trigger=" + WebUtility.UrlEncode(trigger.TriggerID));
            Assert.Equal("Watch", admin.Form()[P + "txtTriggerName"]);
            // Only the first field is read back; Project Completion Trigger has no fields and
            // skips this check.
            if (fields.Length > 0)
                Assert.Equal(fields[1], admin.Form()[P + "triggerControl$" + fields[0]]);
        }

        [Fact]
        public void StarTeamTriggerWithAnEmptyPortKeepsTheDefaultPort()
        {
            AddProject("PgStarTeamPort");
            Browser admin = Admin();
            admin.Get("TriggerEdit.aspx?Add=true&ProjectName=PgStarTeamPort");
            admin.Post(P + "cbTriggerTypes", "Borland StarTeam Trigger", "__EVENTTARGET", P + "cbTriggerTypes");
            // The port field is posted as an empty string while the other required fields are
            // filled.
            admin.Post(P + "triggerControl$txtSTCMDPath", "/usr/bin/stcmd", P + "triggerControl$txtServerName", "starteam", P + "triggerControl$txtServerPort", "",
                P + "txtTriggerName", "Watch", P + "cbActive", null, P + "btnSave", "Add");
            // The saved StarTeamTrigger must hold port 1024 after the empty post.
            Assert.Equal(1024, ((StarTeamTrigger)Project("PgStarTeamPort").Triggers.Single()).Port);
        }

        [Fact]
        public void TimeTriggerEditChangesTheScheduleAndKeepsTriggerVariables()
        {
            AddProject("PgSchedule");
            Browser admin = Admin();
            admin.Get("TriggerEdit.aspx?Add=true&ProjectName=PgSchedule");
            // Saves a trigger with only a name and no type chosen; it is cast to TimeTrigger
            // below.
            admin.Post(P + "txtTriggerName", "Daily", P + "btnSave", "Add");
            string id = Project("PgSchedule").Triggers.Single().TriggerID;
            admin.Get("TriggerEdit.aspx?ProjectName=PgSchedule&Trigger=" + WebUtility.UrlEncode(id));
            // Choosing the weekly frequency is a postback of its own, which shows the weekday
            // boxes posted next.
            admin.Post(P + "triggerControl$RadioButtonListFrequency", "tfWeekly", "__EVENTTARGET", P + "triggerControl$RadioButtonListFrequency");
            admin.Post(P + "triggerControl$chkMonday", "on", P + "btnSave", "Save");
            // No hour or minute was ever posted, so the schedule reads 00:00.
            Assert.Contains("Trigger weekly at 00:00.", admin.Page);

            admin.Get("TriggerEdit.aspx?ProjectName=PgSchedule&Trigger=" + WebUtility.UrlEncode(id));
            admin.Post("__EVENTTARGET", P + "edtTriggerVariables$SecureLinkButtonAddVariable");
            // The trigger's variable editor offers no prompt checkbox, unlike the project's.
            Assert.DoesNotContain("CheckBoxPrompt", admin.Page);
            admin.Post(P + "DropDownListVariables", "Greeting", P + "TextBoxValue", "Hello", P + "ButtonSave", "OK");
            Assert.Contains("Hello", admin.Page);

            var trigger = (TimeTrigger)Project("PgSchedule").Triggers.Single();
            // Frequency is stored as an integer property and compared with the enum's value.
            Assert.Equal((int)TriggerFrequency.tfWeekly, trigger.Properties["Frequency"].AsInteger);
            Assert.True(trigger.Properties["RunOnMonday"].AsBool);
            Assert.Equal("Hello", trigger.TriggerVariables["Greeting"].Value);
        }

        [Theory]
        [InlineData("TriggerEdit.aspx?Add=true&ProjectName=PgRequired", "RequiredFieldValidator1", "A trigger name is required.")]
        [InlineData("ConditionEdit.aspx?ProjectName=PgRequired", "RequiredFieldValidatorName", "A condition name is required.")]
        [InlineData("VariableEdit.aspx?ProjectName=PgRequired", "RequiredFieldValidatorVariables", "Choose a variable.")]
        public void EmptyRequiredFieldHasItsClientValidationMessage(string page, string validator, string message)
        {
            // The page URLs end in PgRequired and the Get appends the validator name again, so
            // each row addresses its own project, such as PgRequiredRequiredFieldValidator1.
            AddProject("PgRequired" + validator);
            Browser admin = Admin();
            admin.UserAgent = UpLevel;
            admin.Get(page + validator);
            // The validator must be registered in the page's client-side validator list.
            Assert.Matches("var Page_Validators = .*'ctl00_ContentPlaceHolderMain_" + validator + "'", admin.Page);
            // The validator must be rendered hidden with its message, ready for client script to
            // show.
            Assert.Matches("id=\"ctl00_ContentPlaceHolderMain_" + validator + "\" style=\"display:none;color:Red;\">" + message, admin.Page);
        }

        [Theory]
        [InlineData("If Project is Running")]
        [InlineData("If Time Between")]
        [InlineData("Project Waiting to be Started")]
        [InlineData("Project's Last Run Result")]
        [InlineData("Time Since Last Run")]
        public void EveryConditionEditorAddsItsCondition(string type)
        {
            // The second word keeps the projects apart: Project, Time, Waiting, Last and Since.
            string projectName = "PgConditions" + type.Split(' ')[1];
            AddProject(projectName);
            Browser admin = Admin();
            admin.Get("ConditionEdit.aspx?ProjectName=" + projectName);
            // Choosing the condition type posts back with the drop-down as event target before the
            // save.
            admin.Post(P + "DropDownListType", type, "__EVENTTARGET", P + "DropDownListType");
            admin.Post(P + "TextBoxName", "Guard", P + "ButtonSave", "Save");
            Assert.Equal("/ProjectEdit.aspx?ProjectName=" + projectName, admin.Uri.PathAndQuery);
            // Conditions is cast to ConditionDef before Single, and the display name must match
            // the chosen type.
            Assert.Equal(type, Project(projectName).Conditions.Cast<ConditionDef>().Single().DisplayName);
        }

        [Fact]
        public void ConditionEditQueuesTheBuildForTheGivenTime()
        {
            AddProject("PgQueued");
            Browser admin = Admin();
            admin.Get("ConditionEdit.aspx?ProjectName=PgQueued");
            // Saved with only a name, so the condition takes the page's default type.
            admin.Post(P + "TextBoxName", "Busy", P + "ButtonSave", "Save");
            Guid id = Project("PgQueued").Conditions.Cast<ConditionDef>().Single().Id;
            admin.Get("ConditionEdit.aspx?ProjectName=PgQueued&Id=" + id);
            Assert.Equal("Busy", admin.Form()[P + "TextBoxName"]);
            // Action is a radio group posted without the prefix; 2 Hours must be stored as
            // QueueDelay 120, so the delay is kept in minutes.
            admin.Post("Action", "RadioButtonPostpone", P + "TextBoxDelay", "2", P + "DropDownListUnits", "Hours", P + "ButtonSave", "Save");

            ConditionDef condition = Project("PgQueued").Conditions.Cast<ConditionDef>().Single();
            Assert.Equal(ConditionAction.Queue, condition.Action);
            Assert.Equal(120, condition.QueueDelay);
        }

        [Fact]
        public void SavedLastResultConditionIsShownAndKeptForEditing()
        {
            AddProject("PgLastResult");
            // The dependency's project id is what the condition stores and what the page's project
            // drop-down must select.
            string dependency = AddProject("PgZzDependency").ProjectID;
            var saved = new LastResultCondition { Name = "After", Active = true, ProjectId = dependency, RequiredResult = false };
            saved.Triggers.Add("*");
            BuildServiceFixture.Server.AddCondition(Token, "PgLastResult", saved);
            Guid id = Project("PgLastResult").Conditions.Cast<ConditionDef>().Single().Id;
            Browser admin = Admin();
            admin.Get("ConditionEdit.aspx?ProjectName=PgLastResult&Id=" + id);
            // These controls sit inside the condition's editor control, so they are found by the
            // end of their names.
            Assert.Equal(dependency, admin.Form().Single(f => f.Key.EndsWith("$DropDownListProjects")).Value);
            // RequiredResult false is shown as the radio value "False".
            Assert.Equal("False", admin.Form().Single(f => f.Key.EndsWith("$RadioBoxListResult")).Value);

            // Saving without changes must keep the dependency and the required result the page
            // loaded.
            admin.Post(P + "ButtonSave", "Save");
            var condition = (LastResultCondition)Project("PgLastResult").Conditions.Cast<ConditionDef>().Single();
            // Joins both values into one string, for example "<id> False", to compare them in one
            // assertion.
            Assert.Equal(dependency + " False", condition.ProjectId + " " + condition.RequiredResult);
        }

        [Fact]
        public void AlertIsAddedAndChanged()
        {
            AddProject("PgAlerts");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgAlerts");
            admin.Post("__EVENTTARGET", P + "SecureLinkButtonAddProjectAlert");
            // CheckBoxListType$0 is the first type box; its value Success must become
            // NotificationType.Success for admin.
            admin.Post(P + "DropDownListUsers", "admin", P + "CheckBoxListType$0", "Success", P + "ButtonSave", "Save");
            Assert.Equal(NotificationType.Success, Project("PgAlerts").Notifications.Recipients["admin"].Type);

            // Edit$0 opens the only alert row.
            admin.Post("__EVENTTARGET", P + "GridViewProjectAlerts", "__EVENTARGUMENT", "Edit$0");
            // Only the second box is posted, yet the saved type must hold both flags, Success |
            // Failure.
            admin.Post(P + "CheckBoxListType$1", "Failure", P + "ButtonSave", "Save");
            Assert.Contains("'Build Successful' and 'Build Failure'", admin.Page);
            Assert.Equal(NotificationType.Success | NotificationType.Failure, Project("PgAlerts").Notifications.Recipients["admin"].Type);
        }

        [Fact]
        public void ProjectTemplateReplacesTheServersUntilSetBackToDefault()
        {
            AddProject("PgTemplates");
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgTemplates");
            admin.Post("__EVENTTARGET", P + "SecureLinkButtonCustomiseNotifications");
            // Edit$1 opens the template row at index 1, which the page must show as the failure
            // template.
            admin.Post("__EVENTTARGET", P + "GridViewTemplates", "__EVENTARGUMENT", "Edit$1");
            Assert.Contains("Build Failure Template", admin.Page);
            // The subject is stored as typed, with %ProjectName% left unexpanded.
            admin.Post(P + "TextBoxSubject", "%ProjectName% broke", P + "ButtonSaveOptions", "Save");
            Assert.EndsWith("/ProjectTemplateEdit.aspx", admin.Uri.AbsolutePath);
            Assert.Equal("%ProjectName% broke", Project("PgTemplates").NotificationSettings.GetTemplate(NotificationType.Failure).MessageSubject);

            // The delete link's control name is read from its __doPostBack call, where the quotes
            // are HTML-encoded as &#39;.
            string delete = Regex.Match(admin.Page, "__doPostBack\\(&#39;([^&]*LinkButtonDelete)&#39;").Groups[1].Value;
            admin.Post("__EVENTTARGET", delete);
            // After the delete, the project must no longer define its own failure template.
            Assert.False(Project("PgTemplates").NotificationSettings.IsDefined(NotificationType.Failure));
        }

        [Fact]
        public void GlobalTemplateIsSavedAndReset()
        {
            // Keeps the server's success subject to compare with after the reset; this test
            // changes global options that every test shares.
            string original = BuildServiceFixture.Server.GetServerOptions().Notification.GetTemplate(NotificationType.Success).MessageSubject;
            Browser admin = Admin();
            admin.Get("GlobalTemplates.aspx");
            // Edit$0 opens the success template, as the checks below read the Success subject.
            admin.Post("__EVENTTARGET", P + "GridViewTemplates", "__EVENTARGUMENT", "Edit$0");
            admin.Post(P + "TextBoxSubject", "All good", P + "ButtonSaveOptions", "Save");
            Assert.EndsWith("/GlobalTemplates.aspx", admin.Uri.AbsolutePath);
            Assert.Contains("All good", admin.Page);
            Assert.Equal("All good", BuildServiceFixture.Server.GetServerOptions().Notification.GetTemplate(NotificationType.Success).MessageSubject);

            admin.Post("__EVENTTARGET", P + "GridViewTemplates", "__EVENTARGUMENT", "Edit$0");
            // Reset must bring back the subject read at the start.
            admin.Post(P + "ButtonReset", "Reset to Default");
            Assert.Equal(original, BuildServiceFixture.Server.GetServerOptions().Notification.GetTemplate(NotificationType.Success).MessageSubject);
        }

        [Fact]
        public void UserOverrideAllowsAUserTheProject()
        {
            string projectId = AddProject("PgOverrides").ProjectID;
            // The user is created through the management service, so the overrides grid must list
            // it.
            ManagementFixture.Use<IUsersService>(s => s.CreateUser(new ClientAuthentication(Token), "overridden", AuthenticationMethod.Standard, "Overridden", "o@localhost", "", ""));
            Browser admin = Admin();
            admin.Get("ProjectEdit.aspx?ProjectName=PgOverrides");
            admin.Post("__EVENTTARGET", P + "SecureLinkButtonEditOverrides");
            // Finds the name of the Access radio group in the row whose cell reads overridden;
            // Singleline lets .*? cross lines, and the lazy match stops at the first Access field
            // after that cell.
            string row = Regex.Match(admin.Page, "<td>overridden</td>.*?name=\"([^\"]*\\$Access)\"", RegexOptions.Singleline).Groups[1].Value;
            // rbAllowed grants this project to that user.
            admin.Post(row, "rbAllowed", P + "btnSave", "Save");

            User user = null;
            ManagementFixture.Use<IUsersService>(s => user = s.GetUser("overridden"));
            Assert.Contains(projectId, user.AllowedProjects);
            // The page must now count one allowed project.
            Assert.Contains("lblTotalAllowed\">1</span>", admin.Page);
        }

        [Fact]
        public void FailureResponsibilityIsSetAndRemoved()
        {
            AddProject("PgResponsible");
            Browser admin = Admin();
            admin.Get("ProjectFailureResponsibility.aspx?ProjectName=PgResponsible");
            // A new project has no responsibility set, and the page says so.
            Assert.Contains("No one is responsible for this failure.", admin.Page);
            admin.Post(P + "DropDownListUsers", "admin", P + "TextBoxComment", "Looking into it", P + "ButtonSet", "Set");
            Assert.Equal("Looking into it", Project("PgResponsible").FailureResponsibility.Comment);

            admin.Get("ProjectFailureResponsibility.aspx?ProjectName=PgResponsible");
            Assert.Contains("Looking into it", admin.Page);
            admin.Post("__EVENTTARGET", P + "LinkButtonRemoveResponsiblity");
            Assert.Contains("No one is responsible for this failure.", admin.Page);
            // Removing the responsibility leaves the property null, not an empty record.
            Assert.Null(Project("PgResponsible").FailureResponsibility);
        }

        [Fact]
        public void ProjectFilesAreUploadedAddedFromTheServerDownloadedAndDeleted()
        {
            Browser admin = Admin();
            admin.Get("ManageProjectFiles.aspx");
            admin.FileName = "notes.txt";
            admin.PostFile(P + "FileUploadProjectFile", "text", P + "btnUpload", "Upload");
            // A file named notes.txt holding the text "text" is refused with a message naming it.
            Assert.Contains("notes.txt is not a valid FinalBuilder project file.", admin.Page);
            admin.FileName = "PgUploaded.fbp7";
            admin.PostFile(P + "FileUploadProjectFile", ProjectFile("action Compile"), P + "btnUpload", "Upload");

            string onServer = System.IO.Path.Combine(BuildServiceFixture.DataFolder, "PgOnServer.fbp7");
            // A project file with no build lines, written straight into the service's data folder
            // to be added by path.
            System.IO.File.WriteAllText(onServer, ProjectFile());
            // RadioButtonListMethod$1 switches the page to adding a file that is already on the
            // server.
            admin.Post(P + "RadioButtonListMethod", "1", "__EVENTTARGET", P + "RadioButtonListMethod$1");
            // An empty path is rejected with the not-found message before the real path is posted.
            admin.Post(P + "FileBrowserProjectFile$TextBoxSelectedPath", "", P + "ButtonAddProjectFile", "Add");
            Assert.Contains("The specified file does not exist, or can be found by the server.", admin.Page);
            admin.Post(P + "FileBrowserProjectFile$TextBoxSelectedPath", onServer, P + "ButtonAddProjectFile", "Add");
            string[] files = BuildServiceFixture.Server.GetProjectFilesCollection(false).Cast<ProjectFileDef>().Select(f => f.FileName).ToArray();
            Assert.Contains("PgUploaded.fbp7", files);
            // A file added by path is listed under its full path, while an uploaded file is listed
            // by name.
            Assert.Contains(onServer, files);

            // Picks the table row holding PgUploaded.fbp7; the (?!</tr>) guard keeps the match
            // from starting in an earlier row and running across its end.
            string row = Regex.Match(admin.Page, "<tr>((?:(?!</tr>).)*>PgUploaded.fbp7<.*?)</tr>", RegexOptions.Singleline).Value;
            string download = Regex.Match(row, "__doPostBack\\(&#39;([^&]*LinkButtonDownload)&#39;").Groups[1].Value;
            // The download postback returns the file content, which must equal the uploaded text
            // exactly.
            Assert.Equal(ProjectFile("action Compile"), admin.Post("__EVENTTARGET", download));
            admin.Get("ManageProjectFiles.aspx");
            // The page is loaded again first; the row's delete link has the download link's name
            // with Download replaced by Delete.
            admin.Post("__EVENTTARGET", download.Replace("Download", "Delete"));
            Assert.DoesNotContain("PgUploaded.fbp7", BuildServiceFixture.Server.GetProjectFilesCollection(false).Cast<ProjectFileDef>().Select(f => f.FileName));
        }

        [Fact]
        public void BuildControlStartsTheProjectWithTheTokenAndVariables()
        {
            AddProject("PgHandler");
            // Calls the handler directly, outside the Browser, with the URL-encoded token and
            // Target=Handled in the query string.
            var request = (HttpWebRequest)WebRequest.Create(WebSiteFixture.Url + "BuildControl.ashx?Method=Start&Project=PgHandler&Target=Handled&Token=" + WebUtility.UrlEncode(Token));
            // Redirects are not followed, so the Location header can be read.
            request.AllowAutoRedirect = false;
            using (var response = (HttpWebResponse)request.GetResponse())
                Assert.Equal("/Default.aspx", response.Headers["Location"]);
            // The Target query parameter must reach the build as a variable.
            Assert.Contains("Target = Handled", BuildVariables("PgHandler"));
        }

        [Fact]
        public void ProjectDetailsSuspendAndResumeTheProject()
        {
            AddProject("PgSuspended");
            Browser admin = Admin();
            // The suspension control sits in the project details control inside the status control
            // found on the dashboard.
            string suspension = DetailedStatus(admin, "PgSuspended") + "$UcProjectDetailsControl1$ProjectSuspensionControl$";
            // Posts a duration of 2 and a reason through the suspend link.
            admin.Post(suspension + "TextBoxSuspendFor", "2", suspension + "TextBoxReason", "Maintenance", "__EVENTTARGET", suspension + "LinkButtonSuspend");
            Assert.Equal("Maintenance", Project("PgSuspended").Suspension.Reason);

            // Reloads the dashboard and looks the prefix up again before the toggle, instead of
            // reusing the id from before the suspension.
            suspension = DetailedStatus(admin, "PgSuspended") + "$UcProjectDetailsControl1$ProjectSuspensionControl$";
            // The toggle link must resume the suspended project.
            admin.Post("__EVENTTARGET", suspension + "LinkButtonToggleSuspension");
            Assert.False(Project("PgSuspended").IsSuspended);
        }
    }
}
