/*
 * GetCellTowerLocation puts the tower's country, network, area and cell codes into the query,
 * loads the XML answer and reads lat and lon from the cell element under an rsp root whose stat is
 * "ok". Any other answer, such as stat "fail", gives GeoLocation.Empty, while a network error is
 * thrown by GetResponse.
 */
namespace PhoneVoyage.Services {
    using System.Globalization;
    using System.Net;
    using System.Xml;
    using DeepCast.Location;

    /// <summary>
    /// Looks a cell up in OpenCellID's database; a cell it doesn't know gives GeoLocation.Empty.
    /// </summary>
    class OpenCellIdService {
        private const string Cell_Uri = "http://www.opencellid.org/cell/get?mcc={0}&mnc={1}&lac={2}&cellid={3}";

        public GeoLocation GetCellTowerLocation(CellTower tower) {
            string uri = string.Format(Cell_Uri, tower.MobileCountryCode, tower.MobileNetworkCode,
                tower.LocationAreaCode, tower.TowerId);
            XmlDocument answer = new XmlDocument();
            using (WebResponse response = WebRequest.Create(uri).GetResponse()) {
                answer.Load(response.GetResponseStream());
            }

            XmlElement cell = (XmlElement)answer.SelectSingleNode("/rsp[@stat='ok']/cell");
            if (cell == null) { return GeoLocation.Empty; }
            // The invariant culture makes "51.5" parse the same on a phone whose locale uses a
            // decimal comma.
            return new GeoLocation {
                Latitude = double.Parse(cell.GetAttribute("lat"), CultureInfo.InvariantCulture),
                Longitude = double.Parse(cell.GetAttribute("lon"), CultureInfo.InvariantCulture)
            };
        }
    }
}
