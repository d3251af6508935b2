/*
 * Update builds the map request from the key in Settings, the current position and Zoom, loads the
 * XML answer, and passes the root element's text to MapChanged. Nothing is sent or raised while
 * Location is still null.
 */
namespace DeepCast.Services {
    using System.Net;
    using System.Xml;

    /// <summary>
    /// Asks the Yahoo Maps image API for a map of the last position and raises MapChanged with the
    /// image's URL.
    /// </summary>
    class LocationImageService : GeoService {
        private const string Map_Image_Uri = "http://local.yahooapis.com/MapsService/V1/mapImage" +
            "?appid={0}&latitude={1}&longitude={2}&zoom={3}&image_width=195&image_height=195";

        public event MapImageChangedDelegate MapChanged;

        public LocationImageService() {
            // Zoom is 6 until it is changed, and it goes into the query without any range check.
            Zoom = 6;
        }

        public int Zoom { get; set; }

        public override string Name {
            get { return "Map"; }
        }

        public override void Update() {
            if (Location == null) { return; }

            string uri = string.Format(Map_Image_Uri, Settings.YahooMapsApiKey,
                Location.Latitude.ToStringNumeric(), Location.Longitude.ToStringNumeric(), Zoom);
            XmlDocument result = new XmlDocument();
            using (WebResponse response = WebRequest.Create(uri).GetResponse()) {
                result.Load(response.GetResponseStream());
            }

            if (MapChanged != null) {
                MapChanged(result.DocumentElement.InnerText);
            }
        }
    }
}
