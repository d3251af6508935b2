/*
 * Request helpers: joining query pairs, formatting doubles in a fixed culture-independent form,
 * and writing a POST body.
 */
namespace DeepCast {
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;

    static class Utility {
        internal static string BuildQueryString(Dictionary<string, string> query) {
            string[] nameValuePairs = new string[query.Keys.Count];
            int i = 0;
            foreach (string key in query.Keys) {
                // Keys and values are joined as given, without escaping; an empty dictionary
                // yields an empty string.
                nameValuePairs[i++] = string.Format("{0}={1}", key, query[key]);
            }
            return string.Join("&", nameValuePairs);
        }

        internal static string ToStringNumeric(this double value) {
            NumberFormatInfo format = new CultureInfo("en-US", false).NumberFormat;
            // The en-US format gives a dot separator, at least two integer digits and exactly
            // eight fraction digits, so 3.5 becomes 03.50000000 and -122.4 becomes -122.40000000.
            return value.ToString("00.00000000", format);
        }

        /// <summary>
        /// Sends the body as the request's POST content.
        /// </summary>
        internal static void Post(this WebRequest request, string contentType, byte[] body) {
            request.Method = "POST";
            request.ContentType = contentType;
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream()) {
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
