/*
 * Main screen that shows the current latitude and longitude and a map, and lets the user start or
 * stop location tracking and turn services on or off. The constructor subscribes to the text and
 * map services' change events, then builds the service list and attaches services to the location
 * manager on a separate thread. Change events may arrive off the UI thread, so each handler
 * re-invokes itself on the UI thread before touching controls. The settings menu handlers open a
 * dialog and, on OK, wait for that thread before looking services up in the shared list.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using DeepCast.Services;

namespace DeepCast
{
    public partial class MainForm : Form
    {
        private LocationTextService _formsService = new LocationTextService();
        private LocationImageService _mapService = new LocationImageService();
        private LocationManager _locationManager;
        /// <summary>
        /// Runs LoadServices, the only place _geoServices is assigned, so the menu handlers Join it
        /// before reading the list.
        /// </summary>
        private Thread _locationThread;
        private List<GeoService> _geoServices;    

        public MainForm()
        {
            InitializeComponent();

            _formsService.LocationChanged += new LocationChangedDelegate(_formsService_LocationChanged);
            _mapService.MapChanged += new MapImageChangedDelegate(_mapService_MapChanged);

            // create location manager object
            _locationManager = new LocationManager();

            // attach the labels to the services
            _locationThread = new Thread(LoadServices);
            _locationThread.Start();
        }
        private void _mapService_MapChanged(string mapUrl)
        {
            if (InvokeRequired)
            {
                // The anonymous delegate ignores its parameter and re-calls this handler with the
                // captured URL on the UI thread, where InvokeRequired is false and the browser URL
                // is set.
                MapImageChangedDelegate work = delegate { _mapService_MapChanged(mapUrl); };
                Invoke(work, mapUrl);
                return;
            }

            _mapImage.Url = new Uri(mapUrl);
        }
        private void _formsService_LocationChanged(DeepCast.Location.GeoLocation location)
        {
            if (InvokeRequired)
            {
                LocationChangedDelegate work = delegate { _formsService_LocationChanged(location); };
                Invoke(work, location);
                return;
            }

            _latitudeLabel.Text = Utility.ToStringNumeric(location.Latitude);
            _longitudeLabel.Text = Utility.ToStringNumeric(location.Longitude);
        }
        private void LoadServices()
        {
            _geoServices = new List<GeoService>()
            {
                _formsService,
                _mapService,
                new TwitterService(),
                new FireEagleService()
            };

            _locationManager.Attach(_formsService);
            _locationManager.Attach(_mapService);

            // Only the text, map and Twitter services are attached here; Fire Eagle is attached
            // later from its menu handler. Find picks the service by its Name.
            _locationManager.Attach(_geoServices.Find(s => s.Name == "Twitter"));
        }
        private void _startStopMenu_Click(object sender, EventArgs e)
        {
            // The text is chosen from the state before toggling: a running manager gets "Start"
            // and is stopped, a stopped one gets "Stop" and is started.
            _startStopMenu.Text = _locationManager.Running ? "Start" : "Stop";

            if (!_locationManager.Running)
            {
                _locationManager.Start();
            }
            else
            {
                _locationManager.Stop();
            }
        }
        private void _fireEagleMenu_Click(object sender, EventArgs e)
        {
            FireEagleForm form = new FireEagleForm();
            DialogResult result = form.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The list is built on _locationThread; wait for it to be done.
                _locationThread.Join();
                // First throws if no service in the list has this Name. Attach or detach then
                // follows Settings.FireEagleEnabled as read after the dialog returns OK.
                GeoService service = _geoServices.Where(s => s.Name == "FireEagle").First();

                if (Settings.FireEagleEnabled)
                {
                    _locationManager.Attach(service);
                }
                else
                {
                    _locationManager.Detach(service);
                }
            }
        }
        private void _twitterMenu_Click(object sender, EventArgs e)
        {
            TwitterForm form = new TwitterForm();
            DialogResult result = form.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The list is built on _locationThread; wait for it to be done.
                _locationThread.Join();
                GeoService service = _geoServices.Where(s => s.Name == "Twitter").First();

                if (Settings.TwitterEnabled)
                {
                    _locationManager.Attach(service);
                }
                else
                {
                    _locationManager.Detach(service);
                }
            }
        }
        private void _drawButton_Click(object sender, EventArgs e)
        {
            // The slider's value, 1 to 12 as set in the designer, reaches the map service only
            // when Go is pressed, not as the slider moves.
            _mapService.Zoom = _zoomSlider.Value;
            _mapService.Update();
        }
    }
}
