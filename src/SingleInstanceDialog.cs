/*
 * Modal notice that the program is already running, showing a fixed message, an OK button that
 * closes the form with DialogResult.OK, and the icon image next to the text.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DesktopSlideshow
{
	/// <summary>
	/// Summary description for SingleInstanceDialog.
	/// </summary>
	public class SingleInstanceDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SingleInstanceDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // This runs after InitializeComponent because pictureBox1 is only created there. The
            // resources are read from SlideshowManager rather than this form, so the picture uses
            // that class's icon.
            System.Resources.ResourceManager resources = new
                System.Resources.ResourceManager(typeof(SlideshowManager));
            // The icon is converted with ToBitmap because PictureBox.Image takes an Image, not an
            // Icon.
            pictureBox1.Image = ((Icon)resources.GetObject("$this.Icon")).ToBitmap();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Contained components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SingleInstanceDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(320, 40);
            this.label1.TabIndex = 0;
            this.label1.Text = "Desktop Slideshow is already running.  To show the Desktop Slideshow window, rig" +
                "ht-click the Desktop Slideshow icon in the system tray (icon shown here), and se" +
                "lect \"Show Window\".";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(155, 56);
            this.button1.Name = "button1";
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(344, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // SingleInstanceDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(384, 82);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SingleInstanceDialog";
            this.Text = "Error";
            this.ResumeLayout(false);

        }
		#endregion			
	}
}
