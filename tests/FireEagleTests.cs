/*
 * Works the Fire Eagle dialog as a user would, then checks that the tokens it saves sign updates
 * the service accepts. A wrong secret or an unapproved request token must make the service throw
 * WebException.
 */
namespace DeepCast.Tests {
    using System;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using DeepCast.Location;
    using DeepCast.Services;
    using Xunit;

    public class FireEagleTests : TestSupport {
        [Fact]
        public void TheDialogSavesApprovedTokensThatSignTheUpdates() {
            Environment.SetEnvironmentVariable("DEEPCAST_GPS_FILE", null);
            using (MainForm main = new MainForm()) {
                main.Show();
                // Lets the main form process its first messages before the menu is used.
                PumpUntil(() => false, 1);
                // The dialog and the confirmation are modal: timers work them as a user would.
                Timer closer = new Timer { Interval = 300 };
                // Every 300 ms, closes each open form that is neither the main form nor the
                // dialog, which dismisses the confirmation.
                closer.Tick += (sender, e) => Application.OpenForms.Cast<Form>()
                    .Where(open => !(open is MainForm || open is FireEagleForm)).ToList().ForEach(open => open.Close());
                Timer user = new Timer { Interval = 300 };
                user.Tick += (sender, e) => {
                    // Fires only once, inside the modal loop of the dialog that the menu click
                    // below opens.
                    user.Stop();
                    FireEagleForm dialog = Application.OpenForms.OfType<FireEagleForm>().Single();
                    ((Button)dialog.Controls["_generateButton"]).PerformClick();
                    string link = dialog.Controls["_linkLabel"].Text;
                    Assert.StartsWith("http://fireeagle.yahoo.net/oauth/authorize?oauth_token=", link);
                    WebRequest.Create(link).GetResponse().Close();
                    // Started just before Authorize is pressed, so the confirmation that Authorize
                    // opens gets closed.
                    closer.Start();
                    ((Button)dialog.Controls["_authorizeButton"]).PerformClick();
                    ((CheckBox)dialog.Controls["_enabledCheckBox"]).CheckState = CheckState.Checked;
                    dialog.Close();
                };
                user.Start();
                // Returns only after the dialog closes, because the dialog is modal. The user
                // timer does all the work in the meantime.
                main.Menu.MenuItems[1].MenuItems[0].PerformClick();
                closer.Stop();
                // The first menu item stops the main form's updates before the form is disposed.
                main.Menu.MenuItems[0].PerformClick();
            }

            // Reads Settings.xml again, so the assertions see what the dialog wrote rather than
            // values held in memory.
            ReloadSettings();
            Assert.True(Settings.FireEagleEnabled);
            Assert.NotEmpty(Settings.FireEagleToken);
            FireEagleService service = new FireEagleService { Location = new GeoLocation { Latitude = 47.64, Longitude = -122.13 } };
            service.Update();

            Settings.FireEagleSecret = "not the secret";
            // The same token with a different secret must be refused by the service.
            Assert.Throws<WebException>(() => service.Update());
        }

        [Fact]
        public void ARequestTokenThatWasNotApprovedIsRefused() {
            FireEagleService service = new FireEagleService();
            service.GetRequestToken();
            // A request token that was never approved cannot be exchanged for an access token.
            Assert.Throws<WebException>(() => service.GetAccessToken());
        }
    }
}
