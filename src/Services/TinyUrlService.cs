/*
 * Shortens a URL through the TinyURL creation API and falls back to the original URL whenever the
 * request or the read throws.
 */
namespace DeepCast.Services {
    using System;
    using System.IO;
    using System.Net;

    public static class TinyUrlService {
        private const String Tiny_Url_Uri = "http://tinyurl.com/api-create.php?url=";

        public static String GetTinyUrl(String url) {
            try {
                // Escaping keeps the URL's own query characters inside the single url parameter.
                WebRequest request = WebRequest.Create(Tiny_Url_Uri + Uri.EscapeDataString(url));
                WebResponse response = request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
                    return reader.ReadToEnd();
                }
            } catch (Exception) {
                return url;
            }
        }
    }
}
