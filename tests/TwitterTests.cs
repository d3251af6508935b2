/*
 * Works the Twitter settings dialog and checks what it saves through a reload of Settings.xml. It
 * then checks when TwitterService posts or throws. The TinyUrl test checks that the whole URL is
 * shortened and that the input comes back when the service cannot be reached.
 */
namespace DeepCast.Tests {
    using System;
    using System.Net;
    using System.Windows.Forms;
    using DeepCast.Location;
    using DeepCast.Services;
    using Xunit;

    public class TwitterTests : TestSupport {
        [Fact]
        public void TheDialogSavesTheSwitchAndOnOkTheAccount() {
            using (TwitterForm form = new TwitterForm()) {
                form.Show();
                ((CheckBox)form.Controls["_enabledCheckBox"]).CheckState = CheckState.Checked;
                form.Controls["_emailTextBox"].Text = "ann@example.org";
                form.Controls["_passwordTextBox"].Text = "secret";
                // Closing the form saves the switch and the account without any menu item being
                // pressed.
                form.Close();
            }
            ReloadSettings();
            Assert.True(Settings.TwitterEnabled);
            Assert.Equal("ann@example.org", Settings.TwitterEmail);
            Assert.Equal("secret", Settings.TwitterPassword);

            using (TwitterForm form = new TwitterForm()) {
                form.Show();
                form.Controls["_emailTextBox"].Text = "bob@example.org";
                // After the second menu item, the reload still shows the earlier address, so this
                // edit is not saved.
                form.Menu.MenuItems[1].PerformClick();
            }
            ReloadSettings();
            Assert.Equal("ann@example.org", Settings.TwitterEmail);
        }

        [Fact]
        public void PositionsArePostedOnlyWhileEnabledAndWithAPassword() {
            TwitterService service = new TwitterService { Location = new GeoLocation { Latitude = 47.64, Longitude = -122.13 } };
            Settings.TwitterEnabled = true;
            Settings.TwitterEmail = "ann@example.org";
            Settings.TwitterPassword = "secret";
            // With the service enabled and a password set, Update must post without throwing.
            service.Update();

            Settings.TwitterPassword = "";
            // An empty password must make the post fail with WebException.
            Assert.Throws<WebException>(() => service.Update());

            Settings.TwitterEnabled = false;
            // Once disabled, Update must not throw, even though the password is still empty.
            service.Update();
        }

        [Fact]
        public void TinyUrlShortensTheWholeUrlAndGivesItBackWhenItCannotBeReached() {
            // Two URLs that differ only in the query give different short URLs, so the whole URL
            // is sent.
            Assert.NotEqual(TinyUrlService.GetTinyUrl("http://maps.google.com/maps?q=1,2&z=11"),
                TinyUrlService.GetTinyUrl("http://maps.google.com/maps?q=1,2&z=12"));

            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Routing every request through an unreachable proxy makes the service call fail.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1/");
            try {
                // When the call fails, GetTinyUrl gives back its input unchanged.
                Assert.Equal("http://maps.google.com/maps?q=1,2", TinyUrlService.GetTinyUrl("http://maps.google.com/maps?q=1,2"));
            } finally {
                // The default proxy applies to the whole process, so it is restored even if the
                // assertion fails.
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
