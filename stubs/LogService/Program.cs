// Stand-in for the outside logging service of the build server. It listens on
// ServerConstants.LogPipeName (the server's LogSession queries) and on NexusPipeName (the build
// tool writing a build's log), keeps sessions bound to a project log file under the log directory
// each client names, and answers from what it has stored: XmlSerializer XML of the server's own
// types, plain text, "<!ERROR>message", or "<!BUSY>" when the store stays locked.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace LogService
{
    static class Program
    {
        private static readonly Dictionary<Guid, ProjectLog> Sessions = new Dictionary<Guid, ProjectLog>();

        private static void Main()
        {
            foreach (string name in new[] { ServerConstants.LogPipeName, ServerConstants.NexusPipeName })
                new Thread(Listen) { IsBackground = true }.Start(name);
            Console.WriteLine("Log service listening on {0} and {1}", ServerConstants.LogPipeName, ServerConstants.NexusPipeName);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Listen(object name)
        {
            while (true)
            {
                var pipe = new NamedPipeServerStream((string)name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.WaitForConnection();
                new Thread(Serve) { IsBackground = true }.Start(pipe);
            }
        }

        /// <summary>Answers each request in turn; OpenLogFile and CloseLogFile get no reply.</summary>
        private static void Serve(object state)
        {
            using (var pipe = (Stream)state)
            {
                try
                {
                    string message;
                    while ((message = PipeMessage.Read(pipe)) != null)
                    {
                        var request = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (string line in message.Split('\n'))
                            if (line.Contains("="))
                                request[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        string function;
                        request.TryGetValue("CallFunction", out function);
                        string reply = Handle(function, request);
                        if (function != "OpenLogFile" && function != "CloseLogFile")
                            PipeMessage.Write(pipe, reply);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static string Handle(string function, Dictionary<string, string> request)
        {
            if (!Monitor.TryEnter(Sessions, TimeSpan.FromSeconds(10)))
                return "<!BUSY>";
            try
            {
                if (function == "CreateSession")
                {
                    Guid id = Guid.NewGuid();
                    Sessions[id] = ProjectLog.Open(Path.Combine(request["LogDirectory"], request["LogFileName"]));
                    return "SessionId=" + id.ToString("B");
                }
                ProjectLog log;
                Guid session;
                if (!Guid.TryParse(request["SessionId"], out session) || !Sessions.TryGetValue(session, out log))
                    return "<!ERROR>Unknown session " + request["SessionId"];
                if (function == "ReleaseSession")
                    Sessions.Remove(session);
                return log.Call(function, request);
            }
            catch (Exception e)
            {
                return "<!ERROR>" + e.Message;
            }
            finally
            {
                Monitor.Exit(Sessions);
            }
        }
    }
}
