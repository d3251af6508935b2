/*
 * Checks that every value set on Settings and written by Update survives ReloadSettings. That call
 * reruns the static initializer to read Settings.xml, as a restart would, and TestSupport puts the
 * file back afterwards.
 */
namespace DeepCast.Tests {
    using Xunit;

    public class SettingsTests : TestSupport {
        [Fact]
        public void WhatUpdateWritesIsReadAtTheNextLoad() {
            Settings.FireEagleToken = "token";
            Settings.FireEagleSecret = "secret";
            Settings.TwitterEmail = "ann@example.org";
            Settings.TwitterPassword = "password";
            Settings.FireEagleEnabled = true;
            Settings.TwitterEnabled = true;
            Settings.YahooMapsApiKey = "key";
            // Writes to Settings.xml; without it, the reload would bring back the file's earlier
            // values.
            Settings.Update();

            ReloadSettings();
            Assert.Equal("token", Settings.FireEagleToken);
            Assert.Equal("secret", Settings.FireEagleSecret);
            Assert.Equal("ann@example.org", Settings.TwitterEmail);
            Assert.Equal("password", Settings.TwitterPassword);
            Assert.True(Settings.FireEagleEnabled);
            Assert.True(Settings.TwitterEnabled);
            Assert.Equal("key", Settings.YahooMapsApiKey);
        }
    }
}
