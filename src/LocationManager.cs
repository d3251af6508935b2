namespace DeepCast {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using DeepCast.Location;
    using DeepCast.Services;

    /// <summary>
    /// Reads the GPS, else the cell tower, on a thread of its own every two seconds, and hands each
    /// new position to the attached services. Created running.
    /// </summary>
    class LocationManager : IRunnable {
        private const int Interval = 2000;

        private GpsLocationProvider _gpsProvider = new GpsLocationProvider();
        private CellTowerLocationProvider _cellTowerProvider = new CellTowerLocationProvider();
        private List<GeoService> _services = new List<GeoService>();
        private GeoLocation _lastLocation = GeoLocation.Empty;
        private volatile Thread _trackingThread;

        public LocationManager() {
            Start();
        }

        public bool Running {
            get { return _trackingThread != null; }
        }

        public void Attach(GeoService service) {
            lock (_services) {
                if (!_services.Contains(service)) { _services.Add(service); }
            }
        }

        public void Detach(GeoService service) {
            lock (_services) {
                _services.Remove(service);
            }
        }

        #region IRunnable Members

        /// <summary>
        /// Call on the UI thread: the cell tower provider's timer ticks on the thread that starts it.
        /// </summary>
        public void Start() {
            _gpsProvider.Start();
            _cellTowerProvider.Start();
            _trackingThread = new Thread(Track) { IsBackground = true };
            _trackingThread.Start();
        }

        /// <summary>
        /// Doesn't wait for the tracking thread, which may be inside the UI thread's Invoke; it
        /// ends after its current round.
        /// </summary>
        public void Stop() {
            _trackingThread = null;
            _gpsProvider.Stop();
            _cellTowerProvider.Stop();
        }

        #endregion

        private void Track() {
            while (true) {
                Thread.Sleep(Interval);
                if (_trackingThread != Thread.CurrentThread) { return; }

                GeoLocation location = _gpsProvider.CurrentLocation;
                if (location == GeoLocation.Empty) {
                    location = _cellTowerProvider.CurrentLocation;
                }

                if (location != GeoLocation.Empty && _trackingThread == Thread.CurrentThread &&
                    (location.Latitude != _lastLocation.Latitude || location.Longitude != _lastLocation.Longitude)) {
                    _lastLocation = location;
                    GeoService[] services;
                    lock (_services) { services = _services.ToArray(); }

                    foreach (GeoService service in services) {
                        service.Location = location;
                        // A service that fails, such as a refused post, doesn't stop tracking.
                        try { service.Update(); } catch (Exception) { }
                    }
                }
            }
        }
    }
}
