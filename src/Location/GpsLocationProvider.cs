/*
 * Exposes GPS fixes as an ILocationProvider. Start subscribes to the Gps device's LocationChanged
 * event and opens the device, each event stores the latest position, and CurrentLocation converts
 * that position on demand. Stop unsubscribes and closes the device, and the finalizer also calls
 * it.
 */
namespace DeepCast.Location {
    using Microsoft.WindowsMobile.Samples.Location;

    class GpsLocationProvider : ILocationProvider, IRunnable {
        private Gps _gps = new Gps();
        private GpsPosition _currentPosition;

        ~GpsLocationProvider() {
            Stop();
        }

        #region IRunnable Members

        public void Start() {
            _gps.LocationChanged += _gps_LocationChanged;
            if (!_gps.Opened) { _gps.Open(); }
        }

        public void Stop() {
            _gps.LocationChanged -= _gps_LocationChanged;
            if (_gps.Opened) { _gps.Close(); }
        }

        #endregion

        #region ILocationProvider Members

        public GeoLocation CurrentLocation {
            get {
                if (_currentPosition != null) {
                    return new GeoLocation {
                        Latitude = _currentPosition.Latitude,
                        Longitude = _currentPosition.Longitude
                    };
                } else {
                    // Until the first LocationChanged event the empty location is returned; Stop
                    // does not clear the last position.
                    return GeoLocation.Empty;
                }
            }
        }

        #endregion

        void _gps_LocationChanged(object sender, LocationChangedEventArgs args) {
            _currentPosition = args.Position;
        }
    }
}
