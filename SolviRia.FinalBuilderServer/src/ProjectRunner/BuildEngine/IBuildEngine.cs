/*
 * Build engine contract that supplies the executable path and working directory, and builds an
 * argument string from ProjectStartInformation.
 */
namespace SolviRia.FinalBuilderServer.ProjectRunner.BuildEngine
{
    interface IBuildEngine
    {
        #region Methods

        string GetExecutablePath();

        string GetWorkingDirectory();

        string CreateArguments(ProjectStartInformation startInfo);

        #endregion
    }
}
