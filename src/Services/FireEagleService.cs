/*
 * Performs the OAuth 1.0 exchange: GetRequestToken fills OauthToken and OauthTokenSecret, and
 * after the user approves that token GetAccessToken signs with it and replaces both properties
 * with the access pair. Update posts each position signed with the pair in Settings, not the
 * properties, so the access pair has to be copied there before posts carry it. Every request goes
 * through Send, and ReadToken parses the form-encoded answers.
 */
namespace DeepCast.Services {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Authorizes the program with Fire Eagle through OAuth 1.0 (HMAC-SHA1), and sends each
    /// position with the access token saved in Settings.
    /// </summary>
    class FireEagleService : GeoService {
        private const string Consumer_Key = "deepcast";
        private const string Consumer_Secret = "deepcast-consumer-secret";
        private const string Request_Token_Uri = "http://fireeagle.yahooapis.com/oauth/request_token";
        private const string Access_Token_Uri = "http://fireeagle.yahooapis.com/oauth/access_token";
        private const string Update_Uri = "http://fireeagle.yahooapis.com/api/0.1/update";

        public string OauthToken { get; private set; }
        public string OauthTokenSecret { get; private set; }

        public override string Name {
            get { return "FireEagle"; }
        }

        public void GetRequestToken() {
            ReadToken(Send("GET", Request_Token_Uri, new Dictionary<string, string>(), null, null));
        }

        /// <summary>
        /// Exchanges the approved request token; throws a WebException when Fire Eagle refuses it.
        /// </summary>
        public void GetAccessToken() {
            // Must follow GetRequestToken and the approval, because it signs with the request
            // token and secret still held in the properties before ReadToken overwrites them.
            ReadToken(Send("GET", Access_Token_Uri, new Dictionary<string, string>(), OauthToken, OauthTokenSecret));
        }

        public override void Update() {
            Dictionary<string, string> position = new Dictionary<string, string> {
                { "lat", Location.Latitude.ToStringNumeric() },
                { "lon", Location.Longitude.ToStringNumeric() }
            };
            // Send adds its OAuth fields to this same dictionary, so lat and lon are signed
            // together with them.
            Send("POST", Update_Uri, position, Settings.FireEagleToken, Settings.FireEagleSecret);
        }

        /// <summary>
        /// An answer such as "oauth_token=ab%2Bc&amp;oauth_token_secret=xyz" gives OauthToken
        /// "ab+c" and OauthTokenSecret "xyz"; other names are ignored, and a name that is absent
        /// leaves its property unchanged.
        /// </summary>
        private void ReadToken(string answer) {
            foreach (string pair in answer.Split('&')) {
                string[] nameValue = pair.Split('=');
                if (nameValue[0] == "oauth_token") { OauthToken = Uri.UnescapeDataString(nameValue[1]); }
                if (nameValue[0] == "oauth_token_secret") { OauthTokenSecret = Uri.UnescapeDataString(nameValue[1]); }
            }
        }

        /// <summary>
        /// Signs the parameters with the consumer secret and the token's secret and sends them, in
        /// the query for GET and in the body for POST; returns the answer's text.
        /// </summary>
        private static string Send(string method, string uri, Dictionary<string, string> parameters,
            string token, string tokenSecret) {
            // A fresh nonce and the current Unix time in whole seconds make each signed request
            // distinct.
            parameters["oauth_consumer_key"] = Consumer_Key;
            parameters["oauth_nonce"] = Guid.NewGuid().ToString("N");
            parameters["oauth_signature_method"] = "HMAC-SHA1";
            parameters["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            parameters["oauth_version"] = "1.0";
            if (token != null) { parameters["oauth_token"] = token; }

            Dictionary<string, string> sorted = new Dictionary<string, string>();
            // Sorting by name with ordinal comparison and escaping each name and value gives the
            // normalized parameter string that OAuth 1.0 signs.
            foreach (string name in parameters.Keys.OrderBy(name => name, StringComparer.Ordinal)) {
                sorted.Add(Uri.EscapeDataString(name), Uri.EscapeDataString(parameters[name]));
            }
            string query = Utility.BuildQueryString(sorted);
            // The parameter string is escaped a second time here, so its '=' becomes %3D and its
            // '&' becomes %26.
            string signatureBase = method + "&" + Uri.EscapeDataString(uri) + "&" + Uri.EscapeDataString(query);
            // A null tokenSecret, as for the request token, leaves the key as the escaped consumer
            // secret followed by a bare '&'.
            string key = Uri.EscapeDataString(Consumer_Secret) + "&" + Uri.EscapeDataString(tokenSecret ?? "");
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key))) {
                // The signature is appended only after hashing, so it is not part of its own base;
                // it is escaped because Base64 can contain '+', '/' and '='.
                query += "&oauth_signature=" + Uri.EscapeDataString(
                    Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase))));
            }

            WebRequest request = WebRequest.Create(method == "GET" ? uri + "?" + query : uri);
            if (method == "POST") {
                request.Post("application/x-www-form-urlencoded", Encoding.ASCII.GetBytes(query));
            }
            // GetResponse throws a WebException on an error status, so a refused token or post
            // reaches the caller, and LocationManager catches it for Update.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
                return reader.ReadToEnd();
            }
        }
    }
}
