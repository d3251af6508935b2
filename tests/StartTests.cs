/*
 * Opens MainForm and checks its starting menu, labels, map control, zoom slider and Go button. A
 * file of GPS fixes named by DEEPCAST_GPS_FILE then drives the labels and map. The test stops the
 * updates, redraws with Go at a new zoom, and starts the updates again. The private map service is
 * reached by reflection so its MapChanged event shows each map URL.
 */
namespace DeepCast.Tests {
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using DeepCast.Services;
    using Xunit;

    public class StartTests : TestSupport {
        [Fact]
        public void MainFormOpensWithItsMenuLabelsMapSliderAndGo() {
            Environment.SetEnvironmentVariable("DEEPCAST_GPS_FILE", null);
            using (MainForm form = new MainForm()) {
                form.Show();
                Assert.Equal(new[] { "Stop", "Settings" }, form.Menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
                Assert.Equal(new[] { "Fire Eagle", "Twitter", "YOUR SERVICE" },
                    form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(item => item.Text));
                Assert.Equal("- Searching -", form.Controls["_latitudeLabel"].Text);
                Assert.Equal("- Searching -", form.Controls["_longitudeLabel"].Text);
                Assert.IsType<WebBrowser>(form.Controls["_mapImage"]);
                // The zoom slider starts at 6, the zoom that appears in the first map URL.
                Assert.Equal(6, ((TrackBar)form.Controls["_zoomSlider"]).Value);
                Assert.Equal("Go", form.Controls["_drawButton"].Text);
                // Clicking the first item stops updates before the form is disposed.
                form.Menu.MenuItems[0].PerformClick();
            }
        }

        [Fact]
        public void GpsFixesReachTheLabelsAndMapUntilStoppedAndGoRedrawsAtTheSlidersZoom() {
            string fixes = Path.GetTempFileName();
            // Writes fifteen fixes at one latitude with stepping longitudes: i = 1 gives -122.101
            // and i = 15 gives -122.115.
            File.WriteAllLines(fixes, Enumerable.Range(1, 15).Select(i => "47.64 -122." + (100 + i)));
            Environment.SetEnvironmentVariable("DEEPCAST_GPS_FILE", fixes);

            using (MainForm form = new MainForm()) {
                // The map service is private, so reflection fetches it in order to hook MapChanged
                // before Show starts the updates.
                LocationImageService mapService = (LocationImageService)typeof(MainForm)
                    .GetField("_mapService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                string mapUrl = null;
                mapService.MapChanged += url => mapUrl = url;
                form.Show();
                Control longitude = form.Controls["_longitudeLabel"];
                MenuItem startStop = form.Menu.MenuItems[0];

                Assert.True(PumpUntil(() => longitude.Text.StartsWith("-122.1"), 10));
                // The latitude label shows eight decimal places.
                Assert.Equal("47.64000000", form.Controls["_latitudeLabel"].Text);
                Assert.True(PumpUntil(() => mapUrl != null, 5));
                Assert.EndsWith(",6.png", mapUrl);

                startStop.PerformClick();
                Assert.Equal("Start", startStop.Text);
                string stopped = longitude.Text;
                // After Stop, five seconds of pumping must leave the longitude unchanged.
                Assert.False(PumpUntil(() => longitude.Text != stopped, 5));

                ((TrackBar)form.Controls["_zoomSlider"]).Value = 9;
                ((Button)form.Controls["_drawButton"]).PerformClick();
                // Checked right after the click with no pumping, so Go must redraw at once. It
                // uses the position shown at Stop and the new zoom of 9.
                Assert.Equal("http://local.yahooapis.com/maps/195x195/47.64000000," + stopped + ",9.png", mapUrl);

                startStop.PerformClick();
                Assert.Equal("Stop", startStop.Text);
                // Starting again resumes the fixes, so the longitude moves on.
                Assert.True(PumpUntil(() => longitude.Text != stopped, 10));
                startStop.PerformClick();
            }
        }
    }
}
