// A stand-in for the configuration server: a small HTTP/1.1 server on a raw TcpListener, bound to
// 127.0.0.1, that hands SOAP 1.1 requests to the dispatcher registered for the request path.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ScoutConfig.AppServerStandIn
{
    /// <summary>
    /// Serves POST requests in origin form ("POST /path HTTP/1.1") and in the absolute form a
    /// client sends to an HTTP proxy ("POST http://host:port/path HTTP/1.1"); both are answered
    /// here, so the server also stands in for the proxy. Bodies come with Content-Length or
    /// chunked; connections are kept alive.
    /// </summary>
    public sealed class StandInHttpServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, SoapDispatcher> routes;
        private readonly ConcurrentDictionary<TcpClient, bool> clients = new ConcurrentDictionary<TcpClient, bool>();
        private int proxyFormRequests;

        public StandInHttpServer(int port, Dictionary<string, SoapDispatcher> routes)
        {
            this.routes = routes;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        /// <summary>Port the listener is bound to (the one given, or the one picked for 0).</summary>
        public int Port { get; }

        /// <summary>Requests that came with an absolute URI, as sent through a proxy.</summary>
        public int ProxyFormRequests => proxyFormRequests;

        public void Dispose()
        {
            listener.Stop();
            foreach (var client in clients.Keys)
                client.Close();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                clients[client] = true;
                // A thread of its own: blocking reads on pool threads would starve the clients'
                // WCF calls, which wait on the pool too.
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var stream = new BufferedStream(client.GetStream()))
                {
                    string requestLine;
                    while (!string.IsNullOrEmpty(requestLine = ReadLine(stream)))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        string line;
                        while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                        {
                            var colon = line.IndexOf(':');
                            if (colon > 0)
                                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                        if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                            Write(stream, "HTTP/1.1 100 Continue\r\n\r\n", null);

                        var body = ReadBody(stream, headers);
                        var parts = requestLine.Split(' ');
                        var target = parts.Length > 1 ? parts[1] : "/";
                        if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                        {
                            Interlocked.Increment(ref proxyFormRequests);
                            target = new Uri(target).AbsolutePath;
                        }
                        var path = target.Split('?')[0].TrimEnd('/');

                        headers.TryGetValue("SOAPAction", out var action);
                        int status = 404;
                        byte[] reply = Encoding.UTF8.GetBytes("Not found");
                        if (parts[0] == "POST" && routes.TryGetValue(path, out var dispatcher))
                            status = dispatcher.Dispatch((action ?? "").Trim('"'), body, out reply);

                        var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : status == 500 ? "Internal Server Error" : "Not Found")}\r\n" +
                                   $"Content-Type: text/xml; charset=utf-8\r\nContent-Length: {reply.Length}\r\n\r\n";
                        Write(stream, head, reply);
                        if (headers.TryGetValue("Connection", out var connection) && connection.Equals("close", StringComparison.OrdinalIgnoreCase))
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // The client went away or the server was stopped.
            }
            finally
            {
                clients.TryRemove(client, out _);
            }
        }

        private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            var body = new MemoryStream();
            if (headers.TryGetValue("Transfer-Encoding", out var encoding) && encoding.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                int size;
                while ((size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0)
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                while (!string.IsNullOrEmpty(ReadLine(stream)))
                {
                }
            }
            else if (headers.TryGetValue("Content-Length", out var length))
            {
                Copy(stream, body, int.Parse(length));
            }
            return body.ToArray();
        }

        private static void Copy(Stream from, Stream to, int count)
        {
            var buffer = new byte[count];
            from.ReadExactly(buffer, 0, count);
            to.Write(buffer, 0, count);
        }

        /// <summary>Reads one CRLF-ended line; null at the end of the stream.</summary>
        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                    return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
                bytes.Add((byte)b);
            }
            return bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static void Write(Stream stream, string head, byte[] body)
        {
            var headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            if (body != null)
                stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
