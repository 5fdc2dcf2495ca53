// Stand-in for the remote API that the plug-in reports to: it listens on a loopback prefix, prints
// each request's method, path and body, keeps it in Received, and answers 200 on the two paths it
// serves (POST <prefix>iiko/receipt, PUT <prefix>scanner), else 404.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading;

namespace ApiServer
{
    public class ApiServer : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:5080/v1/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _path;

        public ApiServer(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            _path = new Uri(prefix).AbsolutePath;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public BlockingCollection<(string Method, string Path, string Body)> Received { get; } =
            new BlockingCollection<(string Method, string Path, string Body)>();

        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : DefaultPrefix;
            using (new ApiServer(prefix))
            {
                Console.WriteLine($"Listening on {prefix}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                var request = context.Request;
                var body = new StreamReader(request.InputStream).ReadToEnd();
                var path = request.Url.AbsolutePath;
                Console.WriteLine($"{request.HttpMethod} {path}\n{body}");
                Received.Add((request.HttpMethod, path, body));
                var served = (request.HttpMethod, path.Substring(_path.Length)) is ("POST", "iiko/receipt") or ("PUT", "scanner");
                context.Response.StatusCode = served ? 200 : 404;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
