// Stand-in for the vendor's web service that the dock reads (catalogue products?year=, feed, intro,
// support requests, licence endpoints): serves the files of a folder on 127.0.0.1 and records
// what is posted to it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace WebService
{
    /// <summary>
    /// GET {path} answers the file {folder}/{path} or {folder}/{path}.json (the query is not part of
    /// the name), else 404. Every POST is appended to {folder}/posted.txt; the licence endpoints
    /// (…/actions/activation, …/actions/deactivation, …/public/trials) answer as a refusing server,
    /// {"success":0,"code":""}; other posts answer 200 {}.
    /// </summary>
    public class WebServiceStandIn : IDisposable
    {
        public const string PostedFile = "posted.txt";

        private readonly string _folder;
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _postLock = new object();

        public string BaseAddress { get; }

        public WebServiceStandIn(string folder, int port)
        {
            _folder = Path.GetFullPath(folder);
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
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
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                if (request.HttpMethod == "POST")
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                        body = reader.ReadToEnd();
                    lock (_postLock)
                        File.AppendAllText(Path.Combine(_folder, PostedFile), $"POST {request.Url.PathAndQuery}{Environment.NewLine}{body}{Environment.NewLine}");
                    Write(response, 200, IsLicenceEndpoint(path) ? "{\"success\":0,\"code\":\"\"}" : "{}");
                    return;
                }

                string file = Path.GetFullPath(Path.Combine(_folder, path.TrimStart('/')));
                if (!File.Exists(file))
                    file += ".json";
                if (file.StartsWith(_folder) && File.Exists(file))
                    Write(response, 200, File.ReadAllBytes(file));
                else
                    Write(response, 404, "");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { Write(response, 500, ""); } catch { }
            }
        }

        private static bool IsLicenceEndpoint(string path)
        {
            return path.EndsWith("/actions/activation") || path.EndsWith("/actions/deactivation") || path.EndsWith("/public/trials");
        }

        private static void Write(HttpListenerResponse response, int status, string text)
        {
            Write(response, status, Encoding.UTF8.GetBytes(text));
        }

        private static void Write(HttpListenerResponse response, int status, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }
    }

    public static class Program
    {
        /// <summary>
        /// WebService.exe &lt;folder&gt; [port]: serves the folder on http://127.0.0.1:port/ (8780 by default)
        /// until Enter is pressed (or for ever without input).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: WebService.exe <folder> [port]");
                return 1;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8780;
            using (var service = new WebServiceStandIn(args[0], port))
            {
                service.Start();
                Console.WriteLine($"Serving {args[0]} on {service.BaseAddress}; Enter stops.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
