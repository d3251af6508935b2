namespace DeepCast.Services {
    using System;
    using System.Net;
    using System.Text;

    /// <summary>
    /// While Twitter is enabled in Settings, posts each position as a status with a short link to
    /// a map of the place.
    /// </summary>
    class TwitterService : GeoService {
        private const string Update_Uri = "http://twitter.com/statuses/update.xml";
        private const string Map_Uri = "http://maps.google.com/maps?q={0},{1}";

        public override string Name {
            get { return "Twitter"; }
        }

        public override void Update() {
            if (!Settings.TwitterEnabled) { return; }

            string latitude = Location.Latitude.ToStringNumeric();
            string longitude = Location.Longitude.ToStringNumeric();
            string mapUrl = TinyUrlService.GetTinyUrl(string.Format(Map_Uri, latitude, longitude));
            byte[] status = Encoding.UTF8.GetBytes("status=" + Uri.EscapeDataString(
                string.Format("I'm at {0}, {1}: {2}", latitude, longitude, mapUrl)));
            string credentials = Settings.TwitterEmail + ":" + Settings.TwitterPassword;

            WebRequest request = WebRequest.Create(Update_Uri);
            // Basic authorization is the Base64 of "email:password", so a header is sent even when
            // both settings are empty.
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            request.Post("application/x-www-form-urlencoded", status);
            request.GetResponse().Close();
        }
    }
}
