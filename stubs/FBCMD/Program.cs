// Stand-in for the external build tool's console, FBCMD.exe, as the build server runs it: takes the
// switches the server passes (/p project file, /V variables, -*S log pipe, -*P log file, -*B started
// by, -*D project id, -*N name, -*X kept builds, -*Y build id, -*C trigger output file; /c and
// -LOGEXCEPTIONS are accepted), runs the project file's lines (format in README) and writes the
// build's log through the logging service on the -*S pipe. Exit code: 0 succeeded, 1 failed,
// otherwise the console's error codes (2 invalid arguments, 3 file not found, 5 log problem,
// 6 invalid project, 8 run aborted, 15 unhandled exception).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using LogService;

namespace FBCMD
{
    static class Program
    {
        private static readonly string[] Switches = { "/p", "/c", "/V", "-*S", "-*P", "-*B", "-*D", "-*N", "-*X", "-*Y", "-*C", "-LOGEXCEPTIONS" };
        private static readonly string[] Keywords = { "action", "message", "ignore", "fail", "metric", "test", "artifact", "wait" };
        private static readonly Dictionary<string, string> Options = new Dictionary<string, string>();
        private static Stream _pipe;
        private static string _session = string.Empty;

        private static int Main(string[] args)
        {
            foreach (string arg in args)
            {
                string key = Switches.FirstOrDefault(arg.StartsWith);
                if (key != null)
                    Options[key] = arg.Substring(key.Length);
            }
            string project = Option("/p"), logFile = Option("-*P");
            if (project == string.Empty || logFile == string.Empty || Option("-*S") == string.Empty)
            {
                Console.WriteLine("Usage: FBCMD /p<project file> -*S<log pipe> -*P<log file> [/V<name>=\"<value>\";...] [-*D<project id>] [-*Y<build id>]");
                return 2;
            }
            if (!File.Exists(project))
            {
                Console.WriteLine("Project file not found: " + project);
                return 3;
            }
            string[][] lines = File.ReadAllLines(project).Select(l => l.Trim().Split(new[] { ' ' }, 2)).Where(l => l[0] != string.Empty && !l[0].StartsWith("#")).ToArray();
            string[] invalid = lines.FirstOrDefault(l => !Keywords.Contains(l[0]));
            if (invalid != null)
            {
                Console.WriteLine("Invalid project line: " + string.Join(" ", invalid));
                return 6;
            }
            try
            {
                var pipe = new NamedPipeClientStream(".", Option("-*S"), PipeDirection.InOut);
                pipe.Connect(5000);
                _pipe = pipe;
                string session = Call("CreateSession", "LogDirectory", Path.GetDirectoryName(logFile), "LogFileName", Path.GetFileName(logFile));
                _session = session.Substring(session.IndexOf('=') + 1);
                Call("StartBuild", "ProjectID", Option("-*D"), "StartedBy", Option("-*B"), "Title", Option("-*N"), "MaxBuildLogs", Option("-*X"));
                Console.WriteLine("Building {0}", project);
                foreach (string variable in Option("/V").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = variable.Split(new[] { '=' }, 2);
                    string value = pair.Length > 1 ? pair[1].Trim('"').Replace("@@SEMICOLON@@", ";").Replace("%%", "%") : string.Empty;
                    Console.WriteLine("Variable {0} = {1}", pair[0], value);
                    Call("AddVariable", "Name", pair[0], "Value", value);
                }
                if (Option("-*C") != string.Empty)
                    Call("AddTriggerOutput", "File", Path.GetFullPath(Option("-*C")));
                int code = Run(lines);
                Call("EndBuild", "Result", (code == 0).ToString());
                Call("ReleaseSession");
                Console.WriteLine(code == 0 ? "Build succeeded" : "Build failed");
                return code;
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                Console.WriteLine("Log service: " + e.Message);
                return 5;
            }
        }

        /// <summary>Runs the project's lines; a stop signalled on the server's event ends a wait.</summary>
        private static int Run(string[][] lines)
        {
            EventWaitHandle stop;
            EventWaitHandle.TryOpenExisting(@"Global\FBServer7." + Option("-*D"), out stop);
            string action = "0", messages = null;
            foreach (string[] line in lines)
            {
                string text = line.Length > 1 ? line[1] : string.Empty;
                string[] words = text.Split(new[] { ' ' }, line[0] == "test" ? 4 : 3);
                try
                {
                    switch (line[0])
                    {
                        case "action":
                        case "ignore":
                            action = Row("0", "Action", line[0] == "action" ? "Completed" : "ErrorIgnored", text);
                            messages = null;
                            Call("AddMetric", "Category", "Build_Info", "Name", "Build_Status", "Value", text);
                            break;
                        case "message":
                            messages = messages ?? Row(action, "Messages", "Completed", "Messages");
                            Row(messages, "Message", "Completed", text);
                            break;
                        case "fail":
                            Row("0", "Action", "Error", text);
                            return 1;
                        case "metric":
                            Call("AddMetric", "Category", words[0], "Name", words[1], "Value", words[2]);
                            break;
                        case "test":
                            Call("AddUnitTest", "ActionID", action, "Run", words[0], "Test", words[1], "Result", (words[2] == "pass").ToString(), "Time", words.Length > 3 ? words[3] : "0");
                            break;
                        case "artifact":
                            Call("AddArtifact", "Type", words[0], "Value", text.Substring(words[0].Length).Trim());
                            break;
                        case "wait":
                            int milliseconds = (int)(double.Parse(text, CultureInfo.InvariantCulture) * 1000);
                            if (stop != null && stop.WaitOne(milliseconds))
                            {
                                Row("0", "Action", "Error", "Stopped by the server");
                                return 8;
                            }
                            if (stop == null)
                                Thread.Sleep(milliseconds);
                            break;
                    }
                }
                catch (Exception e) when (!(e is IOException))
                {
                    Row("0", "Action", "Error", string.Format("{0}: {1}", string.Join(" ", line), e.Message));
                    return 15;
                }
            }
            return 0;
        }

        private static string Option(string key)
        {
            string value;
            return Options.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static string Row(string parentId, string type, string status, string text)
        {
            return Call("AddRow", "ParentID", parentId, "RowType", type, "Status", status, "Text", text);
        }

        private static string Call(string function, params string[] pairs)
        {
            var request = new StringBuilder();
            request.AppendFormat("CallFunction={0}\nSessionId={1}\nBuildID={2}\n", function, _session, Option("-*Y").Trim('{', '}'));
            for (int i = 0; i < pairs.Length; i += 2)
                request.AppendFormat("{0}={1}\n", pairs[i], pairs[i + 1]);
            PipeMessage.Write(_pipe, request.ToString());
            string reply = PipeMessage.Read(_pipe);
            if (reply == null || reply.StartsWith("<!"))
                throw new IOException(reply ?? "the pipe was closed");
            return reply;
        }
    }
}
