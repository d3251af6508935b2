/*
 * Drives the cell-tower location path end to end. A temporary file named by DEEPCAST_CELL_FILE
 * holds the serving cell. A LocationManager feeds a LocationTextService, and the test collects
 * each position it reports. The other two tests call the tower reader and the two lookup services
 * directly, to pin down what each gives when nothing can be found.
 */
namespace DeepCast.Tests {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using DeepCast.Location;
    using DeepCast.Services;
    using PhoneVoyage.Services;
    using Xunit;

    public class CellTowerTests : TestSupport {
        [Fact]
        public void WithoutGpsTheServingCellIsLookedUpInOpenCellIdThenGoogle() {
            string cellFile = Path.GetTempFileName();
            File.WriteAllText(cellFile, "310 410 7033 17811");
            // With the GPS file variable cleared, the expected positions can only come from the
            // cell file.
            Environment.SetEnvironmentVariable("DEEPCAST_GPS_FILE", null);
            Environment.SetEnvironmentVariable("DEEPCAST_CELL_FILE", cellFile);
            List<string> positions = new List<string>();
            LocationTextService text = new LocationTextService();
            text.LocationChanged += location => positions.Add(location.Latitude + " " + location.Longitude);

            LocationManager manager = new LocationManager();
            manager.Attach(text);
            // The same service is attached twice, yet the final assertion still expects exactly
            // one position for each cell.
            manager.Attach(text);
            try {
                Assert.True(PumpUntil(() => positions.Count > 0, 15));
                // Rewriting the file to another cell must produce a second position, so the
                // running provider must read the file again.
                File.WriteAllText(cellFile, "234 15 120 4091");
                Assert.True(PumpUntil(() => positions.Count > 1, 15));
                // Pumps for the full three seconds, so any extra or duplicate report would arrive
                // before the exact list is checked.
                PumpUntil(() => false, 3);
                Assert.Equal(new[] { "47.6396 -122.1284", "51.5007 -0.1246" }, positions);
            } finally {
                // Stops the manager even after a failed assertion, so it cannot keep reporting
                // into later tests.
                manager.Stop();
            }
        }

        [Fact]
        public void AFailedQueryOrAnErrorReplyGivesNoTower() {
            Environment.SetEnvironmentVariable("DEEPCAST_CELL_FILE", null);
            // Runs on a worker task and is bounded to ten seconds. With no cell file named, no
            // tower is expected.
            Task<CellTower> failed = Task.Run(() => CellTowerLocationProvider.GetCellTowerInfo());
            Assert.True(failed.Wait(10000));
            Assert.Null(failed.Result);

            // GetTempFileName creates an empty file, and empty input must also give null.
            Environment.SetEnvironmentVariable("DEEPCAST_CELL_FILE", Path.GetTempFileName());
            Assert.Null(CellTowerLocationProvider.GetCellTowerInfo());
        }

        [Fact]
        public void ACellNeitherLookupKnowsGivesEmpty() {
            CellTower unknown = new CellTower { MobileCountryCode = 1, MobileNetworkCode = 2, LocationAreaCode = 3, TowerId = 4 };
            // Uses Same, not Equal, because the shared Empty instance itself must come back.
            Assert.Same(GeoLocation.Empty, new OpenCellIdService().GetCellTowerLocation(unknown));
            Assert.Same(GeoLocation.Empty, GoogleMapsCellService.GetLocation(unknown));
        }
    }
}
