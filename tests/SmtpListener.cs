/*
 * Provides a fake SMTP server on the loopback address for the messaging tests. The constructor
 * binds the port, starts listening and starts a background thread that serves one client at a time
 * and stores each message's DATA lines in Messages. Dispose stops the listener, which makes the
 * blocked accept throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AbstractSaaSTemplate.Utility.Tests
{
    /// <summary>
    /// A minimal SMTP server on 127.0.0.1 for the tests: it accepts every command and keeps the
    /// DATA of each message it receives.
    /// </summary>
    internal sealed class SmtpListener : IDisposable
    {
        private readonly TcpListener _Listener;

        public SmtpListener(int port)
        {
            _Listener = new TcpListener(IPAddress.Loopback, port);
            // ReuseAddress lets a new listener bind the same port soon after a previous one
            // closed, since tests open several in a row.
            _Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _Listener.Start();
            // A background thread never keeps the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public List<string> Messages { get; } = new List<string>();

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Clients are served one after another on this thread; a second connection
                    // waits until the first one ends.
                    using (var client = _Listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Commands are compared in upper case, so "data" and "DATA" match
                            // alike.
                            var command = line.ToUpperInvariant();
                            if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                var data = new StringBuilder();
                                // Lines are kept as received until the lone "." line that ends
                                // DATA.
                                while ((line = reader.ReadLine()) != null && line != ".") { data.AppendLine(line); }
                                // Messages is filled on this thread and read by the test thread.
                                lock (Messages) { Messages.Add(data.ToString()); }
                                writer.WriteLine("250 queued");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                // After QUIT the connection is disposed and the outer loop waits
                                // for the next client.
                                break;
                            }
                            else
                            {
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            _Listener.Stop();
        }
    }
}
