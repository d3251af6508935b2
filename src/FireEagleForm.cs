/*
 * Walks the user through an OAuth authorization with the Fire Eagle service and stores the result
 * in Settings. Generate Tokens asks the form's FireEagleService for a request token and shows the
 * authorize address built from it. Finalize Authorization then completes the exchange on that same
 * service instance and saves the token and secret. A stored secret at construction marks the form
 * as already authorized, and the check box saves the enabled flag on every change.
 */
namespace DeepCast {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DeepCast.Services;

    public class FireEagleForm : System.Windows.Forms.Form {

        private FireEagleService _service;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button _generateButton;
        private System.Windows.Forms.Label _enterCodeLabel;
        private System.Windows.Forms.Button _authorizeButton;
        private System.Windows.Forms.Label _linkLabel;
        private System.Windows.Forms.Label _authLabel;
        private System.Windows.Forms.CheckBox _enabledCheckBox;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FireEagleForm() {
            InitializeComponent();

            // InitializeComponent has already wired the CheckStateChanged handler, so a stored
            // true here raises it and writes the same value back through Settings.Update.
            _enabledCheckBox.Checked = Settings.FireEagleEnabled;
            // A non-empty stored secret is taken to mean authorization is done, so the token
            // buttons are disabled and the user is told.
            if (!string.IsNullOrEmpty(Settings.FireEagleSecret)) {
                _authLabel.Enabled = false;
                _authorizeButton.Enabled = false;
                _generateButton.Enabled = false;
                ConfirmAuth();
            }

            _service = new FireEagleService();
            // The result stays OK unless the Cancel menu item replaces it.
            this.DialogResult = DialogResult.OK;
        }

        private void _generateButton_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            // This must run before _authorizeButton_Click, which relies on the request token that
            // this _service instance now holds.
            _service.GetRequestToken();

            _linkLabel.Text = "http://fireeagle.yahoo.net/oauth/authorize?oauth_token=" + _service.OauthToken;
            Cursor.Current = Cursors.Default;

            _enterCodeLabel.Enabled = true;
            _authLabel.Enabled = true;
            _authorizeButton.Enabled = true;
        }

        private void _authorizeButton_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            _service.GetAccessToken();
            Cursor.Current = Cursors.Default;

            // Reads the token and secret the service holds after the exchange; the stored secret
            // is what later constructions check.
            Settings.FireEagleToken = _service.OauthToken;
            Settings.FireEagleSecret = _service.OauthTokenSecret;
            Settings.Update();
            ConfirmAuth();
        }

        private void ConfirmAuth() {
            System.Windows.Forms.MessageBox.Show("Your Fire Eagle settings are configured.");
        }

        private void _enabledCheckBox_CheckStateChanged(object sender, EventArgs e) {
            Settings.FireEagleEnabled = _enabledCheckBox.Checked; 
            Settings.Update();
        }

        private void menuItem2_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this._generateButton = new System.Windows.Forms.Button();
            this._enterCodeLabel = new System.Windows.Forms.Label();
            this._authorizeButton = new System.Windows.Forms.Button();
            this._linkLabel = new System.Windows.Forms.Label();
            this._authLabel = new System.Windows.Forms.Label();
            this._enabledCheckBox = new System.Windows.Forms.CheckBox();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();

            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);

            // 
            // _generateButton
            // 
            this._generateButton.Location = new System.Drawing.Point(3, 37);
            this._generateButton.Name = "_generateButton";
            this._generateButton.Size = new System.Drawing.Size(234, 29);
            this._generateButton.TabIndex = 0;
            this._generateButton.Text = "Generate Tokens";
            this._generateButton.Click += new System.EventHandler(_generateButton_Click);

            // 
            // _enterCodeLabel
            // 
            this._enterCodeLabel.Enabled = false;
            this._enterCodeLabel.Location = new System.Drawing.Point(3, 88);
            this._enterCodeLabel.Name = "_enterCodeLabel";
            this._enterCodeLabel.Size = new System.Drawing.Size(233, 16);
            this._enterCodeLabel.Text = "Confirm DeepCast at the following URL:";

            // 
            // _authorizeButton
            // 
            this._authorizeButton.Enabled = false;
            this._authorizeButton.Location = new System.Drawing.Point(3, 234);
            this._authorizeButton.Name = "_authorizeButton";
            this._authorizeButton.Size = new System.Drawing.Size(234, 29);
            this._authorizeButton.TabIndex = 3;
            this._authorizeButton.Text = "Finalize Authorization";
            this._authorizeButton.Click += new System.EventHandler(_authorizeButton_Click);

            // 
            // _linkLabel
            // 
            this._linkLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this._linkLabel.Location = new System.Drawing.Point(3, 115);
            this._linkLabel.Name = "_linkLabel";
            this._linkLabel.Size = new System.Drawing.Size(231, 75);

            // 
            // _authLabel
            // 
            this._authLabel.Enabled = false;
            this._authLabel.Location = new System.Drawing.Point(3, 190);
            this._authLabel.Name = "_authLabel";
            this._authLabel.Size = new System.Drawing.Size(233, 32);
            this._authLabel.Text = "Click here after you have entered your token at the URL above.";

            // 
            // _enabledCheckBox
            // 
            this._enabledCheckBox.Location = new System.Drawing.Point(4, 4);
            this._enabledCheckBox.Name = "_enabledCheckBox";
            this._enabledCheckBox.Size = new System.Drawing.Size(141, 20);
            this._enabledCheckBox.TabIndex = 5;
            this._enabledCheckBox.Text = "Fire Eagle Enabled";
            this._enabledCheckBox.CheckStateChanged += new System.EventHandler(this._enabledCheckBox_CheckStateChanged);

            // 
            // menuItem1
            // 
            this.menuItem1.Text = "";

            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Cancel";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this._enabledCheckBox);
            this.Controls.Add(this._authLabel);
            this.Controls.Add(this._linkLabel);
            this.Controls.Add(this._authorizeButton);
            this.Controls.Add(this._enterCodeLabel);
            this.Controls.Add(this._generateButton);
            this.Menu = this.mainMenu1;
            this.Name = "FireEagleForm";
            this.Text = "FireEagleForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
