namespace DeepCast.Services {
    using DeepCast.Location;

    /// <summary>
    /// A service that LocationManager hands each new position to before calling Update.
    /// </summary>
    abstract class GeoService {
        public abstract string Name { get; }

        public GeoLocation Location { get; set; }

        public abstract void Update();
    }
}
