/*
 * Copies a slideshow's settings into the controls when built, lets the user add or remove file and
 * folder sources and change the rest, and writes everything back only in the OK handler. The
 * interval spinners keep OK disabled while all three are zero, and the constructor runs that check
 * once itself. Cancel closes the form without touching the slideshow.
 */
using System;
using System.Windows.Forms;

namespace DesktopSlideshow
{
	/// <summary>
	/// Edits one slideshow: its name, its sources, how and how often its pictures are shown. The
	/// slideshow is changed only when OK is clicked, so Cancel leaves it as it was.
	/// </summary>
	public class EditSlideshowDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.TextBox NameBox;
		private System.Windows.Forms.Label SourcesLabel;
		private System.Windows.Forms.ListBox SourcesList;
		private System.Windows.Forms.Button AddFilesButton;
		private System.Windows.Forms.Button AddFolderButton;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Label StyleLabel;
		private System.Windows.Forms.ComboBox StyleBox;
		private System.Windows.Forms.Label IntervalLabel;
		private System.Windows.Forms.NumericUpDown Hours;
		private System.Windows.Forms.NumericUpDown Minutes;
		private System.Windows.Forms.NumericUpDown Seconds;
		private System.Windows.Forms.Label IntervalUnitsLabel;
		private System.Windows.Forms.Label OrderLabel;
		private System.Windows.Forms.ComboBox OrderBox;
		private System.Windows.Forms.CheckBox LabelImages;
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button CancelDialogButton;
		private System.Windows.Forms.OpenFileDialog PictureFileDialog;
		private System.Windows.Forms.FolderBrowserDialog PictureFolderDialog;
		/// <summary>
		/// The caller's slideshow, held by reference, so OkButton_Click changes it in place.
		/// </summary>
		private Slideshow EditedSlideshow;

		public EditSlideshowDialog(Slideshow Sld)
		{
			InitializeComponent();

			this.EditedSlideshow = Sld;
			NameBox.Text = Sld.Name;
			for (int i = 0; i < Sld.NumSources; i++)
			{
				SourcesList.Items.Add(Sld.GetSource(i));
			}
			// The selection is matched by value against the boxed enum items added in
			// InitializeComponent.
			StyleBox.SelectedItem = Sld.DisplayStyle;
			// Only the hours, minutes and seconds parts are shown; 1:02:03 gives 1, 2 and 3. The
			// spinners cap them at 23, 59 and 59.
			Hours.Value = Sld.Interval.Hours;
			Minutes.Value = Sld.Interval.Minutes;
			Seconds.Value = Sld.Interval.Seconds;
			OrderBox.SelectedItem = Sld.DisplayOrder;
			LabelImages.Checked = Sld.LabelImages;
			// Setting a spinner to the value it already has raises no ValueChanged, so without
			// this direct call a loaded zero interval would leave OK enabled.
			Interval_ValueChanged(this, null);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SlideshowManager));
			this.NameLabel = new System.Windows.Forms.Label();
			this.NameBox = new System.Windows.Forms.TextBox();
			this.SourcesLabel = new System.Windows.Forms.Label();
			this.SourcesList = new System.Windows.Forms.ListBox();
			this.AddFilesButton = new System.Windows.Forms.Button();
			this.AddFolderButton = new System.Windows.Forms.Button();
			this.RemoveButton = new System.Windows.Forms.Button();
			this.StyleLabel = new System.Windows.Forms.Label();
			this.StyleBox = new System.Windows.Forms.ComboBox();
			this.IntervalLabel = new System.Windows.Forms.Label();
			this.Hours = new System.Windows.Forms.NumericUpDown();
			this.Minutes = new System.Windows.Forms.NumericUpDown();
			this.Seconds = new System.Windows.Forms.NumericUpDown();
			this.IntervalUnitsLabel = new System.Windows.Forms.Label();
			this.OrderLabel = new System.Windows.Forms.Label();
			this.OrderBox = new System.Windows.Forms.ComboBox();
			this.LabelImages = new System.Windows.Forms.CheckBox();
			this.OkButton = new System.Windows.Forms.Button();
			this.CancelDialogButton = new System.Windows.Forms.Button();
			this.PictureFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.PictureFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(8, 8);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(80, 20);
			this.NameLabel.TabIndex = 0;
			this.NameLabel.Text = "Name:";
			this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// NameBox
			// 
			this.NameBox.Location = new System.Drawing.Point(96, 8);
			this.NameBox.Name = "NameBox";
			this.NameBox.Size = new System.Drawing.Size(352, 20);
			this.NameBox.TabIndex = 1;
			// 
			// SourcesLabel
			// 
			this.SourcesLabel.Location = new System.Drawing.Point(8, 36);
			this.SourcesLabel.Name = "SourcesLabel";
			this.SourcesLabel.Size = new System.Drawing.Size(352, 20);
			this.SourcesLabel.TabIndex = 2;
			this.SourcesLabel.Text = "Pictures and picture folders:";
			this.SourcesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SourcesList
			// 
			this.SourcesList.IntegralHeight = false;
			this.SourcesList.Location = new System.Drawing.Point(8, 56);
			this.SourcesList.Name = "SourcesList";
			this.SourcesList.Size = new System.Drawing.Size(352, 120);
			this.SourcesList.TabIndex = 3;
			// 
			// AddFilesButton
			// 
			this.AddFilesButton.Location = new System.Drawing.Point(368, 56);
			this.AddFilesButton.Name = "AddFilesButton";
			this.AddFilesButton.Size = new System.Drawing.Size(80, 23);
			this.AddFilesButton.TabIndex = 4;
			this.AddFilesButton.Text = "Add Files...";
			this.AddFilesButton.Click += new System.EventHandler(this.AddFilesButton_Click);
			// 
			// AddFolderButton
			// 
			this.AddFolderButton.Location = new System.Drawing.Point(368, 88);
			this.AddFolderButton.Name = "AddFolderButton";
			this.AddFolderButton.Size = new System.Drawing.Size(80, 23);
			this.AddFolderButton.TabIndex = 5;
			this.AddFolderButton.Text = "Add Folder...";
			this.AddFolderButton.Click += new System.EventHandler(this.AddFolderButton_Click);
			// 
			// RemoveButton
			// 
			this.RemoveButton.Location = new System.Drawing.Point(368, 120);
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Size = new System.Drawing.Size(80, 23);
			this.RemoveButton.TabIndex = 6;
			this.RemoveButton.Text = "Remove";
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// StyleLabel
			// 
			this.StyleLabel.Location = new System.Drawing.Point(8, 188);
			this.StyleLabel.Name = "StyleLabel";
			this.StyleLabel.Size = new System.Drawing.Size(80, 20);
			this.StyleLabel.TabIndex = 7;
			this.StyleLabel.Text = "Style:";
			this.StyleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StyleBox
			// 
			this.StyleBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StyleBox.Items.AddRange(new object[] {
														  Wallpaper.Style.Tiled,
														  Wallpaper.Style.Centered,
														  Wallpaper.Style.Stretched,
														  Wallpaper.Style.Zoomed});
			this.StyleBox.Location = new System.Drawing.Point(96, 188);
			this.StyleBox.Name = "StyleBox";
			this.StyleBox.Size = new System.Drawing.Size(120, 21);
			this.StyleBox.TabIndex = 8;
			// 
			// IntervalLabel
			// 
			this.IntervalLabel.Location = new System.Drawing.Point(8, 216);
			this.IntervalLabel.Name = "IntervalLabel";
			this.IntervalLabel.Size = new System.Drawing.Size(80, 20);
			this.IntervalLabel.TabIndex = 9;
			this.IntervalLabel.Text = "Interval:";
			this.IntervalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Hours
			// 
			this.Hours.Location = new System.Drawing.Point(96, 216);
			this.Hours.Maximum = new decimal(23);
			this.Hours.Name = "Hours";
			this.Hours.Size = new System.Drawing.Size(48, 20);
			this.Hours.TabIndex = 10;
			this.Hours.ValueChanged += new System.EventHandler(this.Interval_ValueChanged);
			// 
			// Minutes
			// 
			this.Minutes.Location = new System.Drawing.Point(152, 216);
			this.Minutes.Maximum = new decimal(59);
			this.Minutes.Name = "Minutes";
			this.Minutes.Size = new System.Drawing.Size(48, 20);
			this.Minutes.TabIndex = 11;
			this.Minutes.ValueChanged += new System.EventHandler(this.Interval_ValueChanged);
			// 
			// Seconds
			// 
			this.Seconds.Location = new System.Drawing.Point(208, 216);
			this.Seconds.Maximum = new decimal(59);
			this.Seconds.Name = "Seconds";
			this.Seconds.Size = new System.Drawing.Size(48, 20);
			this.Seconds.TabIndex = 12;
			this.Seconds.ValueChanged += new System.EventHandler(this.Interval_ValueChanged);
			// 
			// IntervalUnitsLabel
			// 
			this.IntervalUnitsLabel.Location = new System.Drawing.Point(264, 216);
			this.IntervalUnitsLabel.Name = "IntervalUnitsLabel";
			this.IntervalUnitsLabel.Size = new System.Drawing.Size(184, 20);
			this.IntervalUnitsLabel.TabIndex = 13;
			this.IntervalUnitsLabel.Text = "hours, minutes, seconds";
			this.IntervalUnitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OrderLabel
			// 
			this.OrderLabel.Location = new System.Drawing.Point(8, 244);
			this.OrderLabel.Name = "OrderLabel";
			this.OrderLabel.Size = new System.Drawing.Size(80, 20);
			this.OrderLabel.TabIndex = 14;
			this.OrderLabel.Text = "Order:";
			this.OrderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OrderBox
			// 
			this.OrderBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.OrderBox.Items.AddRange(new object[] {
														  DisplayOrderEnum.Ordered,
														  DisplayOrderEnum.Random});
			this.OrderBox.Location = new System.Drawing.Point(96, 244);
			this.OrderBox.Name = "OrderBox";
			this.OrderBox.Size = new System.Drawing.Size(120, 21);
			this.OrderBox.TabIndex = 15;
			// 
			// LabelImages
			// 
			this.LabelImages.Location = new System.Drawing.Point(8, 272);
			this.LabelImages.Name = "LabelImages";
			this.LabelImages.Size = new System.Drawing.Size(352, 24);
			this.LabelImages.TabIndex = 16;
			this.LabelImages.Text = "Write each picture's file name on the wallpaper";
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(288, 304);
			this.OkButton.Name = "OkButton";
			this.OkButton.TabIndex = 17;
			this.OkButton.Text = "OK";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CancelDialogButton
			// 
			this.CancelDialogButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelDialogButton.Location = new System.Drawing.Point(373, 304);
			this.CancelDialogButton.Name = "CancelDialogButton";
			this.CancelDialogButton.TabIndex = 18;
			this.CancelDialogButton.Text = "Cancel";
			// 
			// PictureFileDialog
			// 
			this.PictureFileDialog.Filter = "Pictures (*.gif;*.jpg;*.jpeg;*.png;*.bmp)|*.gif;*.jpg;*.jpeg;*.png;*.bmp";
			this.PictureFileDialog.Multiselect = true;
			this.PictureFileDialog.Title = "Add Pictures";
			// 
			// EditSlideshowDialog
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelDialogButton;
			this.ClientSize = new System.Drawing.Size(456, 336);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.NameBox);
			this.Controls.Add(this.SourcesLabel);
			this.Controls.Add(this.SourcesList);
			this.Controls.Add(this.AddFilesButton);
			this.Controls.Add(this.AddFolderButton);
			this.Controls.Add(this.RemoveButton);
			this.Controls.Add(this.StyleLabel);
			this.Controls.Add(this.StyleBox);
			this.Controls.Add(this.IntervalLabel);
			this.Controls.Add(this.Hours);
			this.Controls.Add(this.Minutes);
			this.Controls.Add(this.Seconds);
			this.Controls.Add(this.IntervalUnitsLabel);
			this.Controls.Add(this.OrderLabel);
			this.Controls.Add(this.OrderBox);
			this.Controls.Add(this.LabelImages);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.CancelDialogButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditSlideshowDialog";
			this.ShowInTaskbar = false;
			this.Text = "Edit Slideshow";
			this.ResumeLayout(false);

		}
		#endregion

		private void AddFilesButton_Click(object sender, System.EventArgs e)
		{
			if (PictureFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				foreach (string FileName in PictureFileDialog.FileNames)
				{
					// Each chosen file becomes its own source, appended after the existing ones.
					SourcesList.Items.Add(new Source(FileName));
				}
			}
		}

		private void AddFolderButton_Click(object sender, System.EventArgs e)
		{
			if (PictureFolderDialog.ShowDialog(this) == DialogResult.OK)
			{
				SourcesList.Items.Add(new Source(PictureFolderDialog.SelectedPath));
			}
		}

		private void RemoveButton_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, and RemoveAt(-1) would throw.
			if (SourcesList.SelectedIndex >= 0)
			{
				SourcesList.Items.RemoveAt(SourcesList.SelectedIndex);
			}
		}

		/// <summary>
		/// A timer refuses an interval of 0, so OK is enabled only for an interval of at least a
		/// second.
		/// </summary>
		private void Interval_ValueChanged(object sender, System.EventArgs e)
		{
			OkButton.Enabled = (Hours.Value + Minutes.Value + Seconds.Value) > 0;
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			EditedSlideshow.Name = NameBox.Text;
			// Clearing first and then re-adding the list's items makes the sources match the list
			// in order, removals included.
			EditedSlideshow.Clear();
			foreach (Source Src in SourcesList.Items)
			{
				EditedSlideshow.AddSource(Src);
			}
			EditedSlideshow.DisplayStyle = (Wallpaper.Style) StyleBox.SelectedItem;
			// For example, 1, 2 and 3 give 1:02:03, which is 3723 seconds.
			EditedSlideshow.Interval = new TimeSpan((int) Hours.Value, (int) Minutes.Value, (int) Seconds.Value);
			EditedSlideshow.DisplayOrder = (DisplayOrderEnum) OrderBox.SelectedItem;
			EditedSlideshow.LabelImages = LabelImages.Checked;
		}
	}
}
