namespace PhoneVoyage.Services {
    using System;
    using System.IO;
    using System.Net;
    using DeepCast;
    using DeepCast.Location;

    /// <summary>
    /// Looks a cell up through Google's mobile cell lookup, whose request and answer are binary and
    /// big-endian; a cell it doesn't know gives GeoLocation.Empty.
    /// </summary>
    static class GoogleMapsCellService {
        private const string Mmap_Uri = "http://www.google.com/glm/mmap";

        public static GeoLocation GetLocation(CellTower tower) {
            // A fixed 55-byte request: header, radio type (5 for UMTS's long cell ids, else 3) and
            // the four cell codes; the 0xff bytes ask for no signal strength.
            byte[] query = new byte[55];
            query[1] = 14;
            query[16] = 27;
            query[28] = (byte)(tower.TowerId > ushort.MaxValue ? 5 : 3);
            WriteInt(query, 31, tower.TowerId);
            WriteInt(query, 35, tower.LocationAreaCode);
            WriteInt(query, 39, tower.MobileNetworkCode);
            WriteInt(query, 43, tower.MobileCountryCode);
            WriteInt(query, 47, -1);

            WebRequest request = WebRequest.Create(Mmap_Uri);
            request.Post("application/binary", query);

            using (WebResponse response = request.GetResponse())
            using (BinaryReader reader = new BinaryReader(response.GetResponseStream())) {
                // The answer repeats the request's header, then a result code (0 when found) and
                // the position in millionths of a degree.
                reader.ReadBytes(3);
                if (ReadInt(reader) != 0) { return GeoLocation.Empty; }
                return new GeoLocation {
                    Latitude = ReadInt(reader) / 1000000.0,
                    Longitude = ReadInt(reader) / 1000000.0
                };
            }
        }

        private static void WriteInt(byte[] buffer, int offset, int value) {
            Buffer.BlockCopy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value)), 0, buffer, offset, 4);
        }

        private static int ReadInt(BinaryReader reader) {
            return IPAddress.NetworkToHostOrder(reader.ReadInt32());
        }
    }
}
