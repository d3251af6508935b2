/*
 * Locates the device from its serving cell tower. While started, a five-second timer calls
 * GetCellTowerInfo, which opens a radio handle, issues the tower query and waits for
 * CellDataCallback. The callback copies the reply into the static _towerDetails and sets the
 * static event. CurrentLocation resolves the last polled tower through OpenCellIdService, falling
 * back to GoogleMapsCellService when that returns the empty location.
 */
namespace DeepCast.Location {
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Threading;
    using PhoneVoyage.Services;

    class CellTowerLocationProvider : ILocationProvider, IRunnable {
        /// <summary>
        /// CellDataCallback sets this and the wait in GetCellTowerInfo consumes it; it resets
        /// automatically, so one reply releases one wait.
        /// </summary>
        private static AutoResetEvent waithandle = new AutoResetEvent(false);
        // Held here so the delegate the radio calls back isn't collected while it holds it.
        private static RILRESULTCALLBACK resultCallback = CellDataCallback;
        private const uint RIL_RESULT_OK = 1;
        private const int ReplyTimeout = 3000;

        [DllImport("ril.dll", EntryPoint = "RIL_Initialize")]
        extern static IntPtr RIL_Initialize(uint dwIndex, RILRESULTCALLBACK pfnResult,
            RILNOTIFYCALLBACK pfnNotify, uint dwNotificationClasses, uint dwParam,
            out IntPtr lphRil);

        [DllImport("ril.dll", EntryPoint = "RIL_GetCellTowerInfo")]
        extern static IntPtr RIL_GetCellTowerInfo(IntPtr hRil);

        [DllImport("ril.dll", EntryPoint = "RIL_Hangup")]
        extern static IntPtr RIL_Hangup(IntPtr hRil);

        [DllImport("ril.dll", EntryPoint = "RIL_Deinitialize")]
        extern static IntPtr RIL_Deinitialize(IntPtr hRil);
        public static IntPtr hRil;
        private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Holds the last reply the callback copied, or null when the last reply was an error or
        /// too short.
        /// </summary>
        private static RILCELLTOWERINFO _towerDetails;

        private CellTower _currentTower;

        public CellTowerLocationProvider() {
            // Polls every 5000 ms while started. A Windows Forms timer ticks on the UI thread, so
            // each tick can block it for up to ReplyTimeout.
            _timer.Interval = 5000;
            _timer.Tick += _timer_Tick;
        }

        #region IRunnable Members

        public void Start() {
            _timer.Enabled = true;
        }

        public void Stop() {
            _timer.Enabled = false;
        }

        #endregion

        #region ILocationProvider Members

        public GeoLocation CurrentLocation {
            get {
                // Each read makes a new lookup for the last polled tower, which may be null before
                // the first tick; any exception becomes the empty location.
                try {
                    OpenCellIdService openCellService = new OpenCellIdService();
                    
                    GeoLocation openLocation = openCellService.GetCellTowerLocation(_currentTower);
                    if (openLocation == GeoLocation.Empty) {
                        openLocation = GoogleMapsCellService.GetLocation(_currentTower);
                    }

                    return openLocation;
                } catch { return GeoLocation.Empty; }
            }
        }
        #endregion

        /// <summary>
        /// Each tick replaces the tower, so a failed poll clears it to null.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e) {
            // retrieve the latest cell tower data
            _currentTower = GetCellTowerInfo();
        }

        /// <summary>
        /// Mirrors the native tower info record byte for byte: fourteen 32-bit fields at four-byte
        /// steps, 56 bytes in all, of which only the four identifier fields are read.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        class RILCELLTOWERINFO {
            [FieldOffset(0)]  uint dwSize;
            [FieldOffset(4)]  uint dwParams;
            [FieldOffset(8)]  public uint dwMobileCountryCode;
            [FieldOffset(12)] public uint dwMobileNetworkCode;
            [FieldOffset(16)] public uint dwLocationAreaCode;
            [FieldOffset(20)] public uint dwCellID;
            [FieldOffset(24)] uint dwBaseStationID;
            [FieldOffset(28)] uint dwBroadcastControlChannel;
            [FieldOffset(32)] uint dwRxLevel;
            [FieldOffset(36)] uint dwRxLevelFull;
            [FieldOffset(40)] uint dwRxLevelSub;
            [FieldOffset(44)] uint dwRxQuality;
            [FieldOffset(48)] uint dwRxQualityFull;
            [FieldOffset(52)] uint dwRxQualitySub;
        }

        public delegate void RILRESULTCALLBACK(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam);
        public delegate void RILNOTIFYCALLBACK(uint dwCode, IntPtr lpData, uint cbData, uint dwParam);

        public static CellTower GetCellTowerInfo() {
            IntPtr hRil = IntPtr.Zero;
            IntPtr hr = IntPtr.Zero;

            // Passes only the result callback, with no notification callback or classes; any
            // non-zero result means the handle was not opened, so null is returned.
            hr = RIL_Initialize(1, resultCallback, null, 0, 0, out hRil);
            if (hr != IntPtr.Zero) { return null; }
            hr = RIL_GetCellTowerInfo(hRil);
            // A failed query (a negative result) or no reply in time leaves no tower; else this
            // blocks until CellDataCallback has copied the reply and set the event.
            bool replied = hr.ToInt64() >= 0 && waithandle.WaitOne(ReplyTimeout);
            // Released only after the reply or the timeout, since the callback still needs the
            // handle's results.
            RIL_Deinitialize(hRil);
            if (!replied || _towerDetails == null) { return null; }

            return new CellTower {
                TowerId = Convert.ToInt32(_towerDetails.dwCellID),
                LocationAreaCode = Convert.ToInt32(_towerDetails.dwLocationAreaCode),
                MobileCountryCode = Convert.ToInt32(_towerDetails.dwMobileCountryCode),
                MobileNetworkCode = Convert.ToInt32(_towerDetails.dwMobileNetworkCode)
            };
        }

        public static void CellDataCallback(uint dwCode, IntPtr hrCmdID, IntPtr lpData, uint cbData, uint dwParam) {
            // An error, or a reply too short for the tower data, leaves no details.
            _towerDetails = null;
            // The size check keeps PtrToStructure from reading past the reply; for example, a
            // 40-byte reply is rejected against the 56-byte record.
            if (dwCode == RIL_RESULT_OK && cbData >= Marshal.SizeOf(typeof(RILCELLTOWERINFO))) {
                _towerDetails = new RILCELLTOWERINFO();
                Marshal.PtrToStructure(lpData, _towerDetails);
            }
            // Set on every reply, success or not, so even an error ends the wait in
            // GetCellTowerInfo.
            waithandle.Set();
        }
    }
}
