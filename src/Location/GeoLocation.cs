namespace DeepCast.Location {
    /// <summary>
    /// A position in degrees; Empty is the one instance that stands for no known position.
    /// </summary>
    class GeoLocation {
        public static readonly GeoLocation Empty = new GeoLocation();

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
