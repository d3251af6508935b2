/*
 * Loads the saved Twitter settings into the controls when the form is created. Ticking the box
 * writes TwitterEnabled and calls Settings.Update straight away, so a cancelled form still keeps
 * the switch. The e-mail and password are written only by the Closing handler, and only while
 * DialogResult is still OK.
 */
namespace DeepCast {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The Twitter switch, saved at once, and the e-mail and password, saved when the form closes
    /// with OK.
    /// </summary>
    public class TwitterForm : System.Windows.Forms.Form {

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.CheckBox _enabledCheckBox;
        private System.Windows.Forms.Label _emailLabel;
        private System.Windows.Forms.TextBox _emailTextBox;
        private System.Windows.Forms.Label _passwordLabel;
        private System.Windows.Forms.TextBox _passwordTextBox;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TwitterForm() {
            InitializeComponent();

            // The handler is already attached by InitializeComponent, so a saved true here fires
            // CheckStateChanged, which writes the same value back.
            _enabledCheckBox.Checked = Settings.TwitterEnabled;
            _emailTextBox.Text = Settings.TwitterEmail;
            _passwordTextBox.Text = Settings.TwitterPassword;

            // OK is the default result, so every close except the Cancel menu item saves the
            // credentials.
            this.DialogResult = DialogResult.OK;
        }

        private void _enabledCheckBox_CheckStateChanged(object sender, EventArgs e) {
            Settings.TwitterEnabled = _enabledCheckBox.Checked;
            Settings.Update();
        }

        /// <summary>
        /// Closing runs on every close, and only menuItem2_Click changes the result away from OK.
        /// </summary>
        private void TwitterForm_Closing(object sender, CancelEventArgs e) {
            if (DialogResult == DialogResult.OK) {
                Settings.TwitterEmail = _emailTextBox.Text;
                Settings.TwitterPassword = _passwordTextBox.Text;
                Settings.Update();
            }
        }

        private void menuItem2_Click(object sender, EventArgs e) {
            // Cancel has to be set before Close, so that the Closing handler sees it and skips
            // saving.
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
            this._enabledCheckBox = new System.Windows.Forms.CheckBox();
            this._emailLabel = new System.Windows.Forms.Label();
            this._emailTextBox = new System.Windows.Forms.TextBox();
            this._passwordLabel = new System.Windows.Forms.Label();
            this._passwordTextBox = new System.Windows.Forms.TextBox();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();

            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);

            // 
            // _enabledCheckBox
            // 
            this._enabledCheckBox.Location = new System.Drawing.Point(4, 4);
            this._enabledCheckBox.Name = "_enabledCheckBox";
            this._enabledCheckBox.Size = new System.Drawing.Size(141, 20);
            this._enabledCheckBox.TabIndex = 0;
            this._enabledCheckBox.Text = "Twitter Enabled";
            this._enabledCheckBox.CheckStateChanged += new System.EventHandler(this._enabledCheckBox_CheckStateChanged);

            // 
            // _emailLabel
            // 
            this._emailLabel.Location = new System.Drawing.Point(3, 37);
            this._emailLabel.Name = "_emailLabel";
            this._emailLabel.Size = new System.Drawing.Size(233, 16);
            this._emailLabel.Text = "E-mail:";

            // 
            // _emailTextBox
            // 
            this._emailTextBox.Location = new System.Drawing.Point(3, 56);
            this._emailTextBox.Name = "_emailTextBox";
            this._emailTextBox.Size = new System.Drawing.Size(234, 21);
            this._emailTextBox.TabIndex = 1;

            // 
            // _passwordLabel
            // 
            this._passwordLabel.Location = new System.Drawing.Point(3, 88);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.Size = new System.Drawing.Size(233, 16);
            this._passwordLabel.Text = "Password:";

            // 
            // _passwordTextBox
            // 
            this._passwordTextBox.Location = new System.Drawing.Point(3, 107);
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.PasswordChar = '*';
            this._passwordTextBox.Size = new System.Drawing.Size(234, 21);
            this._passwordTextBox.TabIndex = 2;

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
            this.Controls.Add(this._passwordTextBox);
            this.Controls.Add(this._passwordLabel);
            this.Controls.Add(this._emailTextBox);
            this.Controls.Add(this._emailLabel);
            this.Controls.Add(this._enabledCheckBox);
            this.Menu = this.mainMenu1;
            this.Name = "TwitterForm";
            this.Text = "TwitterForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TwitterForm_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
