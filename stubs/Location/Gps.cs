// Stand-in for the phone's GPS driver library: Open plays the fixes of the text file that
// DEEPCAST_GPS_FILE names, one "latitude longitude" pair a line, one a second.
namespace Microsoft.WindowsMobile.Samples.Location {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    public class GpsPosition {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationChangedEventArgs : EventArgs {
        public GpsPosition Position { get; set; }
    }

    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);

    public class Gps {
        private volatile Thread _thread;

        public event LocationChangedEventHandler LocationChanged;

        public bool Opened {
            get { return _thread != null; }
        }

        public void Open() {
            _thread = new Thread(Play) { IsBackground = true };
            _thread.Start();
        }

        public void Close() {
            _thread = null;
        }

        /// <summary>
        /// Raises LocationChanged for each line until the file ends or Close is called; no file,
        /// no fix.
        /// </summary>
        private void Play() {
            string path = Environment.GetEnvironmentVariable("DEEPCAST_GPS_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) { return; }

            foreach (string line in File.ReadAllLines(path)) {
                string[] values = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (_thread != Thread.CurrentThread) { return; }
                if (values.Length < 2) { continue; }

                LocationChangedEventHandler handler = LocationChanged;
                if (handler != null) {
                    handler(this, new LocationChangedEventArgs {
                        Position = new GpsPosition {
                            Latitude = double.Parse(values[0], CultureInfo.InvariantCulture),
                            Longitude = double.Parse(values[1], CultureInfo.InvariantCulture)
                        }
                    });
                }
                Thread.Sleep(1000);
            }
        }
    }
}
