// Replacement for the web services that DeepCast calls: TinyURL, Twitter, Fire Eagle, the Yahoo Maps
// image API, OpenCellID and Google's cell lookup. It listens on 127.0.0.1 as the http_proxy, answers
// each request by its host and path, and prints a line for each answer.
// Usage: WebServices.exe PORT DATA_FOLDER (the folder holds opencellid.txt and google-cells.txt).
namespace DeepCast.Stubs {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    class Reply {
        public int Status = 200;
        public string ContentType = "text/plain";
        public byte[] Body = new byte[0];
        public string Note = "";

        public Reply Text(string text, string note) {
            Body = Encoding.UTF8.GetBytes(text);
            Note = note;
            return this;
        }

        public Reply Refuse(int status, string note) {
            Status = status;
            return Text(note, note);
        }
    }

    static class Program {
        // The consumer that DeepCast is registered as with Fire Eagle.
        private const string Consumer_Key = "deepcast";
        private const string Consumer_Secret = "deepcast-consumer-secret";
        private static string _dataFolder;
        private static Dictionary<string, string> _shortUrls = new Dictionary<string, string>();
        private static Dictionary<string, string> _requestTokens = new Dictionary<string, string>();
        private static HashSet<string> _approvedTokens = new HashSet<string>();
        private static Dictionary<string, string> _accessTokens = new Dictionary<string, string>();
        // Access tokens outlive a restart, as Fire Eagle's do: each is kept as "token secret" here.
        private static string _accessTokensFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "access-tokens.txt");

        static void Main(string[] args) {
            _dataFolder = args[1];
            if (File.Exists(_accessTokensFile)) {
                _accessTokens = File.ReadAllLines(_accessTokensFile).Select(line => line.Split(' ')).ToDictionary(pair => pair[0], pair => pair[1]);
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("web services listening on 127.0.0.1:" + args[0]);
            while (true) {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(state => Serve(client));
            }
        }

        private static void Serve(TcpClient client) {
            using (client)
            using (NetworkStream stream = client.GetStream()) {
                try {
                    string[] requestLine = ReadLine(stream).Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string> { { "method", requestLine[0] } };
                    for (string line = ReadLine(stream); line != ""; line = ReadLine(stream)) {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).ToLowerInvariant()] = line.Substring(colon + 1).Trim();
                    }
                    if (headers.ContainsKey("expect")) { Write(stream, "HTTP/1.1 100 Continue\r\n\r\n"); }

                    byte[] body = new byte[headers.ContainsKey("content-length") ? int.Parse(headers["content-length"]) : 0];
                    for (int read = 0; read < body.Length; ) { read += stream.Read(body, read, body.Length - read); }

                    Uri url = new Uri(requestLine[1]);
                    Reply reply;
                    lock (_dataFolder) { reply = Answer(url, headers, body); }
                    Console.WriteLine("{0} {1}{2} -> {3} {4}", requestLine[0], url.Host, url.AbsolutePath, reply.Status, reply.Note);

                    Write(stream, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\n{4}" +
                        "Connection: close\r\n\r\n", reply.Status, reply.Status == 200 ? "OK" : "Refused", reply.ContentType,
                        reply.Body.Length, reply.Status == 401 ? "WWW-Authenticate: Basic realm=\"DeepCast\"\r\n" : ""));
                    stream.Write(reply.Body, 0, reply.Body.Length);
                } catch (Exception e) {
                    Console.WriteLine("bad request: " + e.Message);
                }
            }
        }

        private static Reply Answer(Uri url, Dictionary<string, string> headers, byte[] body) {
            Dictionary<string, string> form = Parse(url.Query.TrimStart('?'));
            if (headers.ContainsKey("content-type") && headers["content-type"].StartsWith("application/x-www-form-urlencoded")) {
                foreach (KeyValuePair<string, string> field in Parse(Encoding.UTF8.GetString(body))) { form[field.Key] = field.Value; }
            }
            string token = form.ContainsKey("oauth_token") ? form["oauth_token"] : "";
            Reply reply = new Reply();
            if (url.Host == "fireeagle.yahooapis.com" && !SignedByConsumer(headers["method"], url, form, token)) {
                return reply.Refuse(401, "bad OAuth signature");
            }

            switch (url.Host + url.AbsolutePath) {
                case "tinyurl.com/api-create.php":
                    if (!_shortUrls.ContainsKey(form["url"])) {
                        // These short URLs are kept only in memory and are numbered from 1, so a
                        // restart issues them afresh, unlike TinyURL's, which persist.
                        _shortUrls[form["url"]] = "http://tinyurl.com/dc" + (_shortUrls.Count + 1);
                    }
                    return reply.Text(_shortUrls[form["url"]], form["url"] + " as " + _shortUrls[form["url"]]);

                case "twitter.com/statuses/update.xml":
                    string[] credentials = headers.ContainsKey("authorization")
                        ? Encoding.UTF8.GetString(Convert.FromBase64String(headers["authorization"].Substring(6))).Split(new[] { ':' }, 2)
                        : new string[0];
                    // Any non-empty user and password are accepted here, whereas Twitter checks
                    // them against the account; the status is echoed back, not stored.
                    if (credentials.Length < 2 || credentials[0] == "" || credentials[1] == "") {
                        return reply.Refuse(401, "no user or password");
                    }
                    reply.ContentType = "text/xml";
                    return reply.Text("<status><text>" + SecurityElement.Escape(form["status"]) + "</text></status>",
                        credentials[0] + " posted: " + form["status"]);

                case "fireeagle.yahooapis.com/oauth/request_token":
                    token = Guid.NewGuid().ToString("N");
                    _requestTokens[token] = Guid.NewGuid().ToString("N");
                    return reply.Text("oauth_token=" + token + "&oauth_token_secret=" + _requestTokens[token], "request token " + token);

                case "fireeagle.yahoo.net/oauth/authorize":
                    // Any request token the stub has issued is approved with no sign-in, whereas
                    // Fire Eagle had the user approve the application first.
                    if (!_requestTokens.ContainsKey(token)) { return reply.Refuse(404, "unknown request token"); }
                    _approvedTokens.Add(token);
                    return reply.Text("DeepCast may now finalize its authorization.", "approved " + token);

                case "fireeagle.yahooapis.com/oauth/access_token":
                    if (!_approvedTokens.Remove(token)) { return reply.Refuse(401, "request token not approved"); }
                    _requestTokens.Remove(token);
                    token = Guid.NewGuid().ToString("N");
                    _accessTokens[token] = Guid.NewGuid().ToString("N");
                    File.AppendAllText(_accessTokensFile, token + " " + _accessTokens[token] + "\n");
                    return reply.Text("oauth_token=" + token + "&oauth_token_secret=" + _accessTokens[token], "access token " + token);

                case "fireeagle.yahooapis.com/api/0.1/update":
                    // Any position is accepted for a known access token and is only printed, not
                    // kept as the user's location.
                    if (!_accessTokens.ContainsKey(token)) { return reply.Refuse(401, "unknown access token"); }
                    reply.ContentType = "text/xml";
                    return reply.Text("<rsp stat=\"ok\"/>", "stored " + form["lat"] + ", " + form["lon"] + " for " + token);

                case "local.yahooapis.com/MapsService/V1/mapImage":
                    string mapUrl = string.Format("http://local.yahooapis.com/maps/{0}x{1}/{2},{3},{4}.png",
                        form["image_width"], form["image_height"], form["latitude"], form["longitude"], form["zoom"]);
                    reply.ContentType = "text/xml";
                    return reply.Text("<?xml version=\"1.0\"?><Result xmlns=\"urn:yahoo:maps\">" + mapUrl + "</Result>",
                        "map of " + form["latitude"] + ", " + form["longitude"] + " at zoom " + form["zoom"]);

                case "www.opencellid.org/cell/get":
                    // Cells come from opencellid.txt in the data folder rather than OpenCellID's
                    // database.
                    string[] cell = FindCell("opencellid.txt", form["mcc"], form["mnc"], form["lac"], form["cellid"]);
                    reply.ContentType = "text/xml";
                    if (cell == null) {
                        return reply.Text("<rsp stat=\"fail\"><err info=\"cell not found\" code=\"1\"/></rsp>", "cell not found");
                    }
                    return reply.Text(string.Format("<rsp stat=\"ok\"><cell lat=\"{0}\" lon=\"{1}\"/></rsp>", cell[4], cell[5]),
                        "cell at " + cell[4] + ", " + cell[5]);

                case "www.google.com/glm/mmap":
                    return AnswerCellLookup(reply, body);
            }

            if (url.Host == "local.yahooapis.com" && url.AbsolutePath.StartsWith("/maps/")) {
                // A blank placeholder of the asked size: no map is drawn.
                string[] size = url.Segments[2].TrimEnd('/').Split('x');
                using (Bitmap image = new Bitmap(int.Parse(size[0]), int.Parse(size[1])))
                using (MemoryStream png = new MemoryStream()) {
                    Graphics.FromImage(image).Clear(Color.White);
                    image.Save(png, ImageFormat.Png);
                    reply.ContentType = "image/png";
                    reply.Body = png.ToArray();
                    reply.Note = "placeholder image";
                    return reply;
                }
            }
            return reply.Refuse(404, "no such service");
        }

        /// <summary>
        /// Checks the HMAC-SHA1 signature of OAuth 1.0 with the consumer's secret and the secret of
        /// the token that was issued, if any.
        /// </summary>
        private static bool SignedByConsumer(string method, Uri url, Dictionary<string, string> form, string token) {
            string tokenSecret = _requestTokens.ContainsKey(token) ? _requestTokens[token]
                : _accessTokens.ContainsKey(token) ? _accessTokens[token] : "";
            string consumer;
            if (!form.TryGetValue("oauth_consumer_key", out consumer) || consumer != Consumer_Key ||
                !form.ContainsKey("oauth_signature")) { return false; }

            string parameters = string.Join("&", form.Where(field => field.Key != "oauth_signature")
                .Select(field => Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value))
                .OrderBy(pair => pair, StringComparer.Ordinal));
            string signatureBase = method + "&" + Uri.EscapeDataString("http://" + url.Host + url.AbsolutePath) +
                "&" + Uri.EscapeDataString(parameters);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Consumer_Secret + "&" + tokenSecret))) {
                return form["oauth_signature"] == Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
            }
        }

        /// <summary>
        /// Reads the four cell codes from the 55-byte request at their big-endian offsets, and
        /// answers a result code (0 when found) and the position in millionths of a degree.
        /// </summary>
        private static Reply AnswerCellLookup(Reply reply, byte[] request) {
            string[] codes = new[] { 43, 39, 35, 31 }.Select(offset =>
                IPAddress.NetworkToHostOrder(BitConverter.ToInt32(request, offset)).ToString()).ToArray();
            // Cells come from google-cells.txt rather than Google's database, and the radio type
            // byte of the request is not read.
            string[] cell = FindCell("google-cells.txt", codes[0], codes[1], codes[2], codes[3]);

            int[] answer = cell == null ? new[] { 1, 0, 0 } : new[] { 0,
                (int)Math.Round(double.Parse(cell[4], CultureInfo.InvariantCulture) * 1000000),
                (int)Math.Round(double.Parse(cell[5], CultureInfo.InvariantCulture) * 1000000) };
            reply.ContentType = "application/binary";
            reply.Body = new byte[] { 0, 14, 27 }.Concat(answer.SelectMany(value =>
                BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value)))).ToArray();
            reply.Note = cell == null ? "cell not found" : "cell at " + cell[4] + ", " + cell[5];
            return reply;
        }

        /// <summary>
        /// Each line of the data file is "mcc mnc lac cellid latitude longitude".
        /// </summary>
        private static string[] FindCell(string file, string mcc, string mnc, string lac, string cellId) {
            return File.ReadAllLines(Path.Combine(_dataFolder, file))
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .FirstOrDefault(fields => fields.Length == 6 && fields[0] == mcc && fields[1] == mnc &&
                    fields[2] == lac && fields[3] == cellId);
        }

        private static Dictionary<string, string> Parse(string query) {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] nameValue = pair.Split(new[] { '=' }, 2);
                fields[Uri.UnescapeDataString(nameValue[0])] =
                    nameValue.Length < 2 ? "" : Uri.UnescapeDataString(nameValue[1].Replace('+', ' '));
            }
            return fields;
        }

        private static string ReadLine(Stream stream) {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte()) {
                if (b < 0) { throw new EndOfStreamException(); }
                if (b != '\r') { line.Append((char)b); }
            }
            return line.ToString();
        }

        private static void Write(Stream stream, string text) {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
