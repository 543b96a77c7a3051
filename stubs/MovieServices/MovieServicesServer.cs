// Stand-in for the two online services Media Assistant asks over HTTP and that can't be reached here:
// the film database's JSON API (IMDBMovieScanner: "?i=<IMDb id>" or "?t=<title>", answered from
// movies.txt, unknown -> the service's {"Response":"False",...}) with the posters its answers name
// ("http://posters.invalid/<id>.gif", each answered with a blank placeholder image), and the TasteKid
// recommendation service (MediaAssistantSqliteDbEntities: "?q=<title>&type=movie&format=JSON",
// answered with the movies of movies.txt sharing a genre with that title). The program reaches it
// unchanged through an HTTP proxy setting pointing at 127.0.0.1:<port>; every request line carries
// the full address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MovieServices
{
    public class MovieServicesServer
    {
        private readonly TcpListener _listener;
        private readonly List<JObject> _movies;

        public MovieServicesServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            using (var reader = new StreamReader(typeof(MovieServicesServer).Assembly.GetManifestResourceStream("MovieServices.movies.txt")))
            {
                _movies = reader.ReadToEnd().Split('\n').Where(l => l.Trim() != "").Select(JObject.Parse).ToList();
            }
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public static void Main(string[] args)
        {
            var server = new MovieServicesServer(args.Length > 0 ? int.Parse(args[0]) : 8089);
            server.Start();
            Console.WriteLine("Movie services stand-in: proxy http://127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // "GET http://host/path?query HTTP/1.1", then headers up to a blank line.
                var target = reader.ReadLine().Split(' ')[1];
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }

                var uri = new Uri(new Uri("http://localhost/"), target);
                var isPoster = uri.AbsolutePath.EndsWith(".gif");
                var body = isPoster ? BlankPoster : Encoding.UTF8.GetBytes(Answer(ParseQuery(uri.Query)).ToString(Formatting.None));
                var header = Encoding.ASCII.GetBytes(string.Format(
                    "HTTP/1.1 200 OK\r\nContent-Type: {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                    isPoster ? "image/gif" : "application/json; charset=utf-8", body.Length));
                stream.Write(header, 0, header.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// Every poster address of movies.txt is answered with this blank placeholder: a 1x1 GIF of one
        /// transparent pixel (header, two-colour table, transparency, image of LZW codes clear, 0, end).
        /// </summary>
        private static readonly byte[] BlankPoster =
            Encoding.ASCII.GetBytes("GIF89a").Concat(new byte[]
                {
                    1, 0, 1, 0, 0x80, 0, 0, 0xFF, 0xFF, 0xFF, 0, 0, 0,
                    0x21, 0xF9, 4, 1, 0, 0, 0, 0,
                    0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x3B
                }).ToArray();

        private static Dictionary<string, string> ParseQuery(string query)
        {
            return query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
        }

        private JObject Answer(Dictionary<string, string> query)
        {
            if (query.ContainsKey("q"))
            {
                return Recommend(query["q"]);
            }
            var movie = query.ContainsKey("i") ? Find("imdbID", query["i"]) : query.ContainsKey("t") ? Find("Title", query["t"]) : null;
            return movie ?? new JObject(new JProperty("Response", "False"), new JProperty("Error", "Movie not found!"));
        }

        private JObject Find(string field, string value)
        {
            return _movies.FirstOrDefault(m => string.Equals((string)m[field], value.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<string> Genres(JObject movie)
        {
            return movie == null ? new string[0] : ((string)movie["Genre"]).Split(',').Select(g => g.Trim());
        }

        private JObject Recommend(string title)
        {
            var movie = Find("Title", title);
            var results = _movies.Where(m => m != movie && Genres(m).Intersect(Genres(movie)).Any())
                .Select(m => new JObject(new JProperty("Name", m["Title"]), new JProperty("Type", "movie")));
            var info = new JObject(new JProperty("Name", title), new JProperty("Type", movie == null ? "unknown" : "movie"));
            return new JObject(new JProperty("Similar", new JObject(new JProperty("Info", new JArray(info)), new JProperty("Results", new JArray(results)))));
        }
    }
}
