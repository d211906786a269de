/*
 * Receives mail over SMTP on a loopback port the system picks, so that tests can look for what the
 * service sent. The constructor starts the listener and one accept thread. Each connection gets
 * its own thread running a minimal command loop, and every message body is added to a shared list.
 * WaitFor reads that list under the same lock the connection threads use to add to it. Dispose
 * stops the listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FinalBuilderServer.Tests.Services
{
    /// <summary>
    /// An SMTP server on a free loopback port that keeps every message it is given (headers and
    /// body as sent) until disposed.
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 asks the system for any free port; Port reads the chosen one back after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> _messages = new List<string>();

        public SmtpSink()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>The first message containing all the given texts, waiting at most 30 s.</summary>
        public string WaitFor(params string[] texts)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end)
            {
                lock (_messages)
                {
                    // A message matches only if it contains every given text; with no texts, the
                    // first stored message matches.
                    string found = _messages.Find(m => Array.TrueForAll(texts, m.Contains));
                    if (found != null)
                        return found;
                }
                Thread.Sleep(200);
            }
            // Returns null once 30 s pass with no matching message.
            return null;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    // Blocks until a client connects. After Dispose stops the listener this call
                    // throws, and the catches below end the thread without an error.
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                // If the client stays silent for 30 s, ReadLine throws an IOException, which is
                // caught below, so the thread cannot wait forever.
                client.ReceiveTimeout = 30000;
                var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                // SMTP lines end in CRLF, and AutoFlush sends each reply at once, because the
                // client waits for it before sending its next command.
                var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                try
                {
                    writer.WriteLine("220 sink");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Upper-casing lets lowercase commands match as well.
                        string command = line.ToUpperInvariant();
                        if (command.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go on");
                            var message = new StringBuilder();
                            // Reads up to the lone-dot terminator and strips one leading dot from
                            // dot-stuffed lines, so a received '..x' is stored as '.x'.
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                            lock (_messages)
                                _messages.Add(message.ToString());
                            writer.WriteLine("250 kept");
                        }
                        else if (command.StartsWith("QUIT"))
                        {
                            writer.WriteLine("221 bye");
                            return;
                        }
                        else
                            writer.WriteLine(command.StartsWith("EHLO") ? "250 sink" : "250 ok");
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
