namespace DeepCast
{
    partial class MainForm
    {
        private System.Windows.Forms.MainMenu _mainMenu;
        private System.Windows.Forms.MenuItem _startStopMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem _fireEagleMenu;
        private System.Windows.Forms.MenuItem _twitterMenu;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _latitudeLabel;
        private System.Windows.Forms.Label _longitudeLabel;
        private System.Windows.Forms.WebBrowser _mapImage;
        private System.Windows.Forms.TrackBar _zoomSlider;
        private System.Windows.Forms.Button _drawButton;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._mainMenu = new System.Windows.Forms.MainMenu();
            this._startStopMenu = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this._fireEagleMenu = new System.Windows.Forms.MenuItem();
            this._twitterMenu = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._latitudeLabel = new System.Windows.Forms.Label();
            this._longitudeLabel = new System.Windows.Forms.Label();
            this._mapImage = new System.Windows.Forms.WebBrowser();
            this._zoomSlider = new System.Windows.Forms.TrackBar();
            this._drawButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _mainMenu
            // 
            this._mainMenu.MenuItems.Add(this._startStopMenu);
            this._mainMenu.MenuItems.Add(this.menuItem1);
            // 
            // _startStopMenu
            // 
            this._startStopMenu.Text = "Stop";
            this._startStopMenu.Click += new System.EventHandler(this._startStopMenu_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this._fireEagleMenu);
            this.menuItem1.MenuItems.Add(this._twitterMenu);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.Text = "Settings";
            // 
            // _fireEagleMenu
            // 
            this._fireEagleMenu.Text = "Fire Eagle";
            this._fireEagleMenu.Click += new System.EventHandler(this._fireEagleMenu_Click);
            // 
            // _twitterMenu
            // 
            this._twitterMenu.Text = "Twitter";
            this._twitterMenu.Click += new System.EventHandler(this._twitterMenu_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "YOUR SERVICE";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 17);
            this.label1.Text = "Current Latitude:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 20);
            this.label2.Text = "Current Longitude:";
            // 
            // _latitudeLabel
            // 
            this._latitudeLabel.Location = new System.Drawing.Point(114, 12);
            this._latitudeLabel.Name = "_latitudeLabel";
            this._latitudeLabel.Size = new System.Drawing.Size(105, 17);
            this._latitudeLabel.Text = "- Searching -";
            // 
            // _longitudeLabel
            // 
            this._longitudeLabel.Location = new System.Drawing.Point(114, 34);
            this._longitudeLabel.Name = "_longitudeLabel";
            this._longitudeLabel.Size = new System.Drawing.Size(105, 17);
            this._longitudeLabel.Text = "- Searching -";
            // 
            // _mapImage
            // 
            this._mapImage.Location = new System.Drawing.Point(3, 61);
            this._mapImage.Name = "_mapImage";
            this._mapImage.Size = new System.Drawing.Size(195, 195);
            // 
            // _zoomSlider
            // 
            this._zoomSlider.Location = new System.Drawing.Point(204, 61);
            this._zoomSlider.Maximum = 12;
            this._zoomSlider.Minimum = 1;
            this._zoomSlider.Name = "_zoomSlider";
            this._zoomSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
            this._zoomSlider.Size = new System.Drawing.Size(30, 164);
            this._zoomSlider.TabIndex = 5;
            this._zoomSlider.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this._zoomSlider.Value = 6;
            // 
            // _drawButton
            // 
            this._drawButton.Location = new System.Drawing.Point(202, 234);
            this._drawButton.Name = "_drawButton";
            this._drawButton.Size = new System.Drawing.Size(31, 21);
            this._drawButton.TabIndex = 11;
            this._drawButton.Text = "Go";
            this._drawButton.Click += new System.EventHandler(this._drawButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this._drawButton);
            this.Controls.Add(this._zoomSlider);
            this.Controls.Add(this._mapImage);
            this.Controls.Add(this._longitudeLabel);
            this.Controls.Add(this._latitudeLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Menu = this._mainMenu;
            this.Name = "MainForm";
            this.Text = "DeepCast";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
