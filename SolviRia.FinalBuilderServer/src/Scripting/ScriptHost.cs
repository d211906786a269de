/*
 * Runs scripts through an IScriptEngine chosen once in the constructor. Python gets an engine
 * built with the install directory, PowerShell is loaded by reflection from an assembly beside
 * this one, and any other language throws NotSupportedException. Execute checks availability,
 * forwards engine output to Output subscribers only during the run, and wraps failures in
 * ScriptExecutionException. Dispose releases the engine only if it is disposable.
 */
using System;
using System.IO;
using System.Reflection;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Scripting
{
    public class ScriptHost : IDisposable
    {
        public event EventHandler<ScriptOutputEventArgs> Output;

        public ScriptLanguage Language { get; private set; }
        public IScriptEngine Engine { get; private set; }
        public string InstallDir { get; private set; }

        public ScriptHost(ScriptLanguage language) : this(language, null)
        {
        }

        public ScriptHost(ScriptLanguage language, string installDir)
        {
            Language = language;
            InstallDir = installDir;

            Engine = GetScriptEngineForLanguage(language, InstallDir);
        }

        public void Execute(IScriptExecutionContext context, string script)
        {
            // Verify that the script engine is actually available.
            if (!Engine.IsAvailable())
            {
                throw new ScriptExecutionException(
                    string.Format("Could not execute '{0}' script as the script engine is unavailable.",
                        Language));
            }

            // Handlers are captured as they stand when Execute starts, so a handler subscribed
            // mid-run does not receive that run's output.
            Engine.Output += Output;

            try
            {
                Engine.Execute(context, script);
            }
            catch (Exception ex)
            {
                // Every engine error, including a ScriptExecutionException thrown by the engine
                // itself, is wrapped again with the original as the inner exception.
                throw new ScriptExecutionException(string.Format("Failed to execute '{0}' script.", Language), ex);
            }
            finally
            {
                // Unhooking in finally keeps repeated Execute calls from stacking the same
                // handlers on the engine.
                Engine.Output -= Output;
            }
        }

        private static IScriptEngine GetScriptEngineForLanguage(ScriptLanguage language, string installDir)
        {
            switch (language)
            {
                case ScriptLanguage.Python:
                    return new PythonScriptEngine(installDir);
                case ScriptLanguage.Powershell:
                    return GetPowershellEngine();
                default:
                    throw new NotSupportedException(string.Format("No script engine has been implemented for the script language of '{0}'.", language));
            }
        }

        private static IScriptEngine GetPowershellEngine()
        {
            IScriptEngine result;

            try
            {
                // CodeBase is a URI, so the directory name keeps a file: prefix, which the Replace
                // below strips to leave a plain file path.
                var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                path = path + @"\FinalBuilderServer.Build.Powershell.dll";
                path = path.Replace(@"file:\", "");

                var assembly = Assembly.LoadFrom(path);
                var type = assembly.GetType("SolviRia.FinalBuilderServer.Scripting.Powershell.PowershellScriptEngine");
                result = (IScriptEngine)Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                // Full details go only to the application log. The thrown exception has no inner
                // exception, and its verbatim text keeps the line breaks and indentation.
                Logging.Log.Write.Error("Trigger", string.Format("Powershell Script Engine could not be loaded\n{0}", e));
                throw new ScriptExecutionException(@"Powershell Script Engine could not be loaded. 
                    The most likely cause is that Powershell is not installed.
                    See the Application Log for further error details.");
            }

            return result;
        }

        public void Dispose()
        {
            var disposable = Engine as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
                Engine = null;
            }
        }
    }
}
