/*
 * Runs a window that manages a list of slideshows, each kept as a binary-serialized file in the
 * user's isolated storage, and plays one by changing the desktop wallpaper on a timer. Main first
 * checks a PID file in the same store so that a second process only shows a dialog. The
 * constructor then loads the settings, builds the button-state tables, fills the list from the
 * stored slideshow files and may start the auto-play show. Edit, delete and play all act on the
 * list's selected index, which matches AllSlideshows by position because CollectionChangedHelper
 * rebuilds the list items from it. Settings are written back when the form closes or Exit is
 * chosen.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;


namespace DesktopSlideshow {

	/// <summary>
	/// This class is where all the action is in the Desktop Slideshow application.  This is
	/// the form that is visible when you run Desktop Slideshow, and from this form you can create, edit,
	/// and delete Desktop Slideshows.
	/// </summary>
	public class SlideshowManager : System.Windows.Forms.Form {
		private System.Windows.Forms.CheckedListBox SlideshowCollection;
		private System.Windows.Forms.Label SlideshowCollectionLabel;
		private System.Windows.Forms.Button NewButton;
		private System.Windows.Forms.Button EditButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Button PlayButton;
		private System.Windows.Forms.Button StopButton;
		private System.Windows.Forms.NotifyIcon TrayIcon;
		private System.Windows.Forms.ContextMenu TrayMenu;
		private System.Windows.Forms.MenuItem ShowMenuItem;
		private System.Windows.Forms.MenuItem PauseResumeMenuItem;
		private System.Windows.Forms.MenuItem ExitMenuItem;
		private System.Windows.Forms.Timer SlideshowTimer;
		private System.Windows.Forms.CheckBox AutoHide;
		/// <summary>
		/// True from a successful play until stop; with the list selection it picks the button
		/// states in UpdateUIControls.
		/// </summary>
		private bool Playing;
		private System.Windows.Forms.CheckBox AutoPlay;
		private System.Windows.Forms.MenuItem AboutMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		/// <summary>
		/// Buttons whose Enabled and Visible values come from ControlsEnabled and ControlsVisible
		/// rather than being set directly.
		/// </summary>
		private ArrayList ManagedControls;
		/// <summary>
		/// Keys are a button's Text plus "pt" or "pf" (playing) plus "st" or "sf" (selection), for
		/// example "Editpfst".
		/// </summary>
		private Hashtable ControlsEnabled;
		private Hashtable ControlsVisible;
		private System.Windows.Forms.ToolTip SlideshowManagerToolTips;
		private System.Windows.Forms.MenuItem NextPictureMenuItem;
		/// <summary>
		/// Slideshow objects in the same order as the items of SlideshowCollection, so a list index
		/// is also an index here.
		/// </summary>
		private ArrayList AllSlideshows;
		/// <summary>
		/// The show being played, or null when stopped, which NextPictureMenuItem_Click checks
		/// before acting.
		/// </summary>
		private Slideshow CurrentShow;
		private System.ComponentModel.IContainer components;
		private IsolatedStorageFile IsoStorage;
		private static string SettingsFile = "SlideshowManagerSettings";
		/// <summary>
		/// Settings are loaded before the check boxes are set, because setting them fires handlers
		/// that write into this object.
		/// </summary>
		private SlideshowManagerSettings Settings;

		/// <summary>
		/// The order matters: Settings must exist before ApplySettings, the tables before
		/// UpdateUIControls, and AllSlideshows must be filled before DoAutoPlay searches it by
		/// name.
		/// </summary>
		public SlideshowManager() {
			InitializeComponent();

			this.AllSlideshows = new ArrayList();
			this.CurrentShow = null;

			this.IsoStorage = IsolatedStorageFile.GetUserStoreForAssembly();

			Settings = GetSettings();
			ApplySettings();

			this.Playing = false;

			SetupControlHashes();
			SetupToolTips();
			UpdateUIControls();

			PopulateCollection();

			DoAutoPlay();
		}

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SlideshowManager));
			this.SlideshowCollection = new System.Windows.Forms.CheckedListBox();
			this.SlideshowCollectionLabel = new System.Windows.Forms.Label();
			this.NewButton = new System.Windows.Forms.Button();
			this.EditButton = new System.Windows.Forms.Button();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.PlayButton = new System.Windows.Forms.Button();
			this.StopButton = new System.Windows.Forms.Button();
			this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.TrayMenu = new System.Windows.Forms.ContextMenu();
			this.ShowMenuItem = new System.Windows.Forms.MenuItem();
			this.PauseResumeMenuItem = new System.Windows.Forms.MenuItem();
			this.AboutMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.ExitMenuItem = new System.Windows.Forms.MenuItem();
			this.SlideshowTimer = new System.Windows.Forms.Timer(this.components);
			this.AutoHide = new System.Windows.Forms.CheckBox();
			this.AutoPlay = new System.Windows.Forms.CheckBox();
			this.SlideshowManagerToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.NextPictureMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// SlideshowCollection
			// 
			this.SlideshowCollection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.SlideshowCollection.IntegralHeight = false;
			this.SlideshowCollection.Location = new System.Drawing.Point(8, 24);
			this.SlideshowCollection.Name = "SlideshowCollection";
			this.SlideshowCollection.Size = new System.Drawing.Size(592, 176);
			this.SlideshowCollection.TabIndex = 0;
			this.SlideshowCollection.SelectedIndexChanged += new System.EventHandler(this.SlideshowCollection_SelectedIndexChanged);
			this.SlideshowCollection.ItemCheck += new ItemCheckEventHandler(this.SlideshowCollection_ItemCheck);
			// 
			// SlideshowCollectionLabel
			// 
			this.SlideshowCollectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.SlideshowCollectionLabel.Location = new System.Drawing.Point(8, 0);
			this.SlideshowCollectionLabel.Name = "SlideshowCollectionLabel";
			this.SlideshowCollectionLabel.Size = new System.Drawing.Size(592, 23);
			this.SlideshowCollectionLabel.TabIndex = 1;
			this.SlideshowCollectionLabel.Text = "Your slideshows:";
			this.SlideshowCollectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// NewButton
			// 
			this.NewButton.Anchor = (AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.NewButton.Location = new System.Drawing.Point(608, 24);
			this.NewButton.Name = "NewButton";
			this.NewButton.TabIndex = 2;
			this.NewButton.Text = "New";
			this.NewButton.Click += new System.EventHandler(this.NewButton_Click);
			// 
			// EditButton
			// 
			this.EditButton.Anchor = (AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.EditButton.Location = new System.Drawing.Point(608, 56);
			this.EditButton.Name = "EditButton";
			this.EditButton.TabIndex = 3;
			this.EditButton.Text = "Edit";
			this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
			// 
			// DeleteButton
			// 
			this.DeleteButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.DeleteButton.Location = new System.Drawing.Point(608, 88);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.TabIndex = 4;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// PlayButton
			// 
			this.PlayButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.PlayButton.Enabled = false;
			this.PlayButton.Location = new System.Drawing.Point(608, 174);
			this.PlayButton.Name = "PlayButton";
			this.PlayButton.TabIndex = 5;
			this.PlayButton.Text = "Play";
			this.PlayButton.Visible = false;
			this.PlayButton.Click += new System.EventHandler(this.PlayButton_Click);
			// 
			// StopButton
			// 
			this.StopButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.StopButton.Enabled = false;
			this.StopButton.Location = new System.Drawing.Point(608, 174);
			this.StopButton.Name = "StopButton";
			this.StopButton.TabIndex = 7;
			this.StopButton.Text = "Stop";
			this.StopButton.Visible = false;
			this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
			// 
			// TrayIcon
			// 
			this.TrayIcon.ContextMenu = TrayMenu;
			this.TrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("TrayIcon.Icon")));
			this.TrayIcon.Text = "Desktop Slideshow";
			this.TrayIcon.Visible = true;
			// 
			// TrayMenu
			// 
			this.TrayMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.ShowMenuItem,
																					 this.PauseResumeMenuItem,
																					 this.NextPictureMenuItem,
																					 this.AboutMenuItem,
																					 this.menuItem1,
																					 this.ExitMenuItem});
			// 
			// ShowMenuItem
			// 
			this.ShowMenuItem.Index = 0;
			this.ShowMenuItem.Text = "Show Window";
			this.ShowMenuItem.Click += new System.EventHandler(this.ShowMenuItem_Click);
			// 
			// PauseResumeMenuItem
			// 
			this.PauseResumeMenuItem.Index = 1;
			this.PauseResumeMenuItem.Text = "Stop Slideshow";
			this.PauseResumeMenuItem.Click += new System.EventHandler(this.PauseResumeMenuItem_Click);
			// 
			// AboutMenuItem
			// 
			this.AboutMenuItem.Index = 3;
			this.AboutMenuItem.Text = "About...";
			this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// ExitMenuItem
			// 
			this.ExitMenuItem.Index = 5;
			this.ExitMenuItem.Text = "Exit";
			this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
			// 
			// SlideshowTimer
			// 
			this.SlideshowTimer.Tick += new System.EventHandler(this.SlideshowTimer_Tick);
			// 
			// AutoHide
			// 
			this.AutoHide.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
			this.AutoHide.Location = new System.Drawing.Point(8, 203);
			this.AutoHide.Name = "AutoHide";
			this.AutoHide.Size = new System.Drawing.Size(192, 24);
			this.AutoHide.TabIndex = 8;
			this.AutoHide.Text = "Automatically hide when playing";
			this.AutoHide.CheckedChanged += new System.EventHandler(this.AutoHide_CheckedChanged);
			// 
			// AutoPlay
			// 
			this.AutoPlay.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom);
			this.AutoPlay.Location = new System.Drawing.Point(208, 203);
			this.AutoPlay.Name = "AutoPlay";
			this.AutoPlay.Size = new System.Drawing.Size(224, 24);
			this.AutoPlay.TabIndex = 9;
			this.AutoPlay.Text = "Automatically play checked slideshow";
			this.AutoPlay.CheckedChanged += new System.EventHandler(this.AutoPlay_CheckedChanged);
			// 
			// NextPictureMenuItem
			// 
			this.NextPictureMenuItem.Index = 2;
			this.NextPictureMenuItem.Text = "Next Picture";
			this.NextPictureMenuItem.Click += new System.EventHandler(this.NextPictureMenuItem_Click);
			// 
			// SlideshowManager
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 226);
			this.Controls.Add(this.AutoPlay);
			this.Controls.Add(this.AutoHide);
			this.Controls.Add(this.DeleteButton);
			this.Controls.Add(this.EditButton);
			this.Controls.Add(this.NewButton);
			this.Controls.Add(this.SlideshowCollectionLabel);
			this.Controls.Add(this.SlideshowCollection);
			this.Controls.Add(this.PlayButton);
			this.Controls.Add(this.StopButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(450, 256);
			this.Name = "SlideshowManager";
			this.Text = "Desktop Slideshow";
			this.Resize += new System.EventHandler(this.SlideshowManager_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SlideshowManager_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main() {
			System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;

			// When another instance holds the PID file, this process shows a dialog and exits
			// without opening the manager.
			if (DoSingleInstanceCheck()) {
				// The PID file is written before the form runs and deleted once Application.Run
				// returns after the form closes.
				CreatePIDFile();
				Application.Run(new SlideshowManager());
				CleanupPIDFiles();
			}
			else {
				SingleInstanceDialog SID = new SingleInstanceDialog();
				SID.ShowDialog();
			}
		}

		/// <summary>
		/// The new show is added and selected first because EditSelectedSlideshow works on the
		/// selected index; a cancelled dialog drops it from the list again.
		/// </summary>
		private void NewButton_Click(object sender, System.EventArgs e) {
			Slideshow NewSlideshow = new Slideshow();
			AllSlideshows.Add(NewSlideshow);
			CollectionChangedHelper();
			SlideshowCollection.SelectedIndex = AllSlideshows.IndexOf(NewSlideshow);

			DialogResult DR = EditSelectedSlideshow();

			if (DR == DialogResult.Cancel) {
				// they want to cancel, so don't save anything...
				AllSlideshows.Remove(NewSlideshow);
			}

			CollectionChangedHelper();
			UpdateUIControls();
		}

		/// <summary>
		/// If GetFilename returns a different name after the edit, the old file is deleted so that
		/// PopulateCollection does not load it again as a separate show on the next start.
		/// </summary>
		private void EditButton_Click(object sender, System.EventArgs e) {
			int SelectedIndex = SlideshowCollection.SelectedIndex;
			String OldFilename = ((Slideshow) AllSlideshows[SelectedIndex]).GetFilename();

			// do the edit...
			EditSelectedSlideshow();
			String NewFilename = ((Slideshow) AllSlideshows[SelectedIndex]).GetFilename();
			if (OldFilename != NewFilename) {
				// remove the old file...
				DeleteSlideshowStorage(OldFilename);
			}

			CollectionChangedHelper();
			UpdateUIControls();
		}

		/// <summary>
		/// OK writes the object to its file, replacing any earlier copy; any other result replaces
		/// the list entry with the copy last saved, when a file with that name exists.
		/// </summary>
		private DialogResult EditSelectedSlideshow() {
			int SelectedIndex = this.SlideshowCollection.SelectedIndex;
			Slideshow SelectedSlideshow = (Slideshow) AllSlideshows[SelectedIndex];

			EditSlideshowDialog ESD = new EditSlideshowDialog(SelectedSlideshow);
			DialogResult DR = ESD.ShowDialog();

			if (DR == DialogResult.OK) {
				// save this slideshow back to storage...
				using (Stream tmpstr = new IsolatedStorageFileStream(SelectedSlideshow.GetFilename(), FileMode.Create, IsoStorage)) {
					BinaryFormatter bf = new BinaryFormatter();
					bf.Serialize(tmpstr, SelectedSlideshow);
				}
			}
			else {
				// if it isn't an empty slideshow, reload from isolated storage...
				if (SelectedSlideshow.Name != "<empty slideshow>") {
					Slideshow NewSlideshow = LoadFromIsolatedStorage(SelectedSlideshow.GetFilename());
					if (NewSlideshow != null) {
						AllSlideshows[SelectedIndex] = NewSlideshow;
					}
				}
			}

			return DR;
		}

		private void DeleteButton_Click(object sender, System.EventArgs e) {
			DialogResult DR = MessageBox.Show("Are you sure you want to delete this slideshow?", "Confirm Deletion", MessageBoxButtons.YesNo);
			if (DR == DialogResult.Yes) {
				Slideshow SelectedSlideshow = (Slideshow) AllSlideshows[this.SlideshowCollection.SelectedIndex];

				// Clearing the auto-play setting keeps DoAutoPlay from looking for a show that no
				// longer exists.
				if (SelectedSlideshow.Name == this.Settings.AutoPlaySlideshow) {
					AutoPlay.Checked = false;
					Settings.AutoPlay = false;
					Settings.AutoPlaySlideshow = "";
				}

				// The show leaves the list and the list is rebuilt before its file is deleted.
				AllSlideshows.Remove(SelectedSlideshow);
				CollectionChangedHelper();
				DeleteSlideshowStorage(SelectedSlideshow);
				UpdateUIControls();
			}
		}

		private void PlayButton_Click(object sender, System.EventArgs e) {
			CurrentShow = (Slideshow) AllSlideshows[this.SlideshowCollection.SelectedIndex];

			// Returning here leaves Playing false, so the buttons and the timer stay as they were.
			if (CurrentShow.NumSources == 0) {
				MessageBox.Show("You must add some images or image directories to this slideshow before you can play it.", "Error: No pictures in this slideshow", MessageBoxButtons.OK);
				return;
			}

			CurrentShow.Reset();

			Playing = true;

			if (AutoHide.Checked) {
				WindowState = FormWindowState.Minimized;
				ShowInTaskbar = false;
			}

			UpdateUIControls();

			this.Text = this.TrayIcon.Text = "Desktop Slideshow -- " + CurrentShow.Name;
			// The first picture is shown at once rather than after the first full interval.
			Wallpaper.Set(CurrentShow.GetNextPicture(), CurrentShow.DisplayStyle, CurrentShow.LabelImages);
			// Only hours, minutes and seconds are used; for example 0 h 5 min 30 s gives (0 + 300
			// + 30) * 1000 = 330000 ms.
			SlideshowTimer.Interval = (CurrentShow.Interval.Hours * 3600 + CurrentShow.Interval.Minutes * 60 + CurrentShow.Interval.Seconds) * 1000;
			SlideshowTimer.Start();
		}

		private void StopButton_Click(object sender, System.EventArgs e) {
			SlideshowTimer.Stop();
			Playing = false;
			CurrentShow = null;
			UpdateUIControls();

			this.Text = this.TrayIcon.Text = "Desktop Slideshow";
		}

		private void ShowMenuItem_Click(object sender, System.EventArgs e) {
			WindowState = FormWindowState.Normal;
			ShowInTaskbar = true;
		}

		private void SlideshowCollection_SelectedIndexChanged(object sender, System.EventArgs e) {
			UpdateUIControls();
		}

		/// <summary>
		/// Toggles between stopping and playing; a restart needs a selected list item, because
		/// PlayButton_Click reads the selected index.
		/// </summary>
		private void PauseResumeMenuItem_Click(object sender, System.EventArgs e) {
			if (Playing) {
				this.PauseResumeMenuItem.Text = "Restart Slideshow";
				StopButton_Click(this, null);
			}
			else if (this.SlideshowCollection.SelectedIndex >= 0) {
				this.PauseResumeMenuItem.Text = "Stop Slideshow";
				PlayButton_Click(this, null);
			}
		}

		private void NextPictureMenuItem_Click(object sender, System.EventArgs e) {
			if (CurrentShow == null) {
				return;
			}
			Wallpaper.Set(CurrentShow.GetNextPicture(), CurrentShow.DisplayStyle, CurrentShow.LabelImages);
			// Stopping and starting the timer restarts the full interval, so the picture chosen by
			// hand stays up for the whole period.
			SlideshowTimer.Stop();
			SlideshowTimer.Start();		// reset the timer...
		}

		private void ExitMenuItem_Click(object sender, System.EventArgs e) {
			SaveSettings();
			Application.Exit();
		}

		private void SlideshowTimer_Tick(object sender, System.EventArgs e) {
			// A null result or a path whose file no longer exists is skipped, so the current
			// wallpaper stays until the next tick.
			String NextPicture = CurrentShow.GetNextPicture();
			if (NextPicture != null) {
				if (System.IO.File.Exists(NextPicture)) {
					Wallpaper.Set(NextPicture, CurrentShow.DisplayStyle, CurrentShow.LabelImages);
				}
			}
		}

		private void SlideshowManager_Resize(object sender, System.EventArgs e) {
			// While minimized the window leaves the taskbar, and the tray menu's Show Window item
			// restores it.
			if (this.WindowState == FormWindowState.Minimized) {
				ShowInTaskbar = false;
			}
			else {
				ShowInTaskbar = true;
			}
		}

		private void SlideshowManager_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			SaveSettings();
		}

		private void AutoHide_CheckedChanged(object sender, System.EventArgs e) {
			Settings.AutoHide = this.AutoHide.Checked;
		}

		/// <summary>
		/// Setting Checked can fire the CheckedChanged handlers, which write the same values back
		/// into Settings.
		/// </summary>
		private void ApplySettings() {
			if (Settings != null) {
				AutoHide.Checked = Settings.AutoHide;
				AutoPlay.Checked = Settings.AutoPlay;
			}
		}

		private void AutoPlay_CheckedChanged(object sender, System.EventArgs e) {
			Settings.AutoPlay = AutoPlay.Checked;
			AutoPlayHelper();
		}

		/// <summary>
		/// The first checked item's name is stored, and later matching is by name, in both
		/// CollectionChangedHelper and DoAutoPlay.
		/// </summary>
		private void AutoPlayHelper() {
			if (Settings.AutoPlay) {
				if (SlideshowCollection.CheckedIndices.Count > 0) {
					int CheckedIdx = SlideshowCollection.CheckedIndices[0];
					Settings.AutoPlaySlideshow = ((Slideshow) AllSlideshows[CheckedIdx]).Name;
				}
			}
		}

		/// <summary>
		/// The handler unhooks itself while it changes checks, because SetItemCheckState raises
		/// ItemCheck again; clearing all checks and then checking the clicked item leaves one
		/// checked item, which also becomes the selection.
		/// </summary>
		private void SlideshowCollection_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
			SlideshowCollection.ItemCheck -= new ItemCheckEventHandler(this.SlideshowCollection_ItemCheck);
			foreach (int CheckedIndex in SlideshowCollection.CheckedIndices) {
				SlideshowCollection.SetItemCheckState(CheckedIndex, CheckState.Unchecked);
			}
			SlideshowCollection.SetItemCheckState(e.Index, CheckState.Checked);
			AutoPlayHelper();
			SlideshowCollection.SelectedIndex = e.Index;
			SlideshowCollection.ItemCheck += new ItemCheckEventHandler(this.SlideshowCollection_ItemCheck);
		}

		/// <summary>
		/// If no show with the stored name started playing, either because none was found or
		/// because it had no pictures, auto-play is switched off and the window is shown.
		/// </summary>
		private void DoAutoPlay() {
			if (Settings.AutoPlay) {
				foreach (Slideshow Sld in AllSlideshows) {
					if (Sld.Name == Settings.AutoPlaySlideshow) {
						SlideshowCollection.SelectedIndex = SlideshowCollection.Items.IndexOf(Sld);
						PlayButton_Click(this, null);
					}
				}

				// only go on if the slideshow exists...
				if (!Playing) {
					AutoPlay.Checked = false;
					Settings.AutoPlay = false;
					Settings.AutoPlaySlideshow = "";

					// bring up our window so the user knows what just happened - they chose "auto-play" and we couldn't play...
					ShowMenuItem_Click(this, null);
				}
			}
		}

		private void AboutMenuItem_Click(object sender, System.EventArgs e) {
			AboutDialog AD = new AboutDialog();
			AD.ShowDialog();
		}

		/// <summary>
		/// Rebuilds the list items from AllSlideshows and checks the item whose name equals the
		/// stored auto-play name, keeping list positions aligned with AllSlideshows.
		/// </summary>
		private void CollectionChangedHelper() {
			SlideshowCollection.Items.Clear();
			foreach (Slideshow Sld in AllSlideshows) {
				SlideshowCollection.Items.Add(Sld);
				int Idx = SlideshowCollection.Items.IndexOf(Sld);
				if (Sld.Name == this.Settings.AutoPlaySlideshow) {
					SlideshowCollection.SetItemChecked(Idx, true);
				}
				else {
					SlideshowCollection.SetItemChecked(Idx, false);
				}
			}
		}

		/// <summary>
		/// Looks up each managed button by its Text plus the state suffix; for example, when the
		/// show is stopped and an item is selected the key is "Playpfst", which gives enabled and
		/// visible. A Text with no table entry makes the cast of the missing value throw.
		/// </summary>
		private void UpdateUIControls() {
			// only enable the collection item based buttons if they are selected
			// pt = playing true, pf = playing false, st = selected true, sf = selected false...
			bool SelectedTrue = (this.SlideshowCollection.SelectedIndex >= 0);
			String PlayingStr = (Playing ? "pt" : "pf");
			String SelectedTrueStr = (SelectedTrue ? "st" : "sf");
			foreach (Control Ctrl in ManagedControls) {
				String tmp = Ctrl.Text + PlayingStr + SelectedTrueStr;
				Ctrl.Enabled = (bool) ControlsEnabled[tmp];
				Ctrl.Visible = (bool) ControlsVisible[tmp];
			}
		}

		/// <summary>
		/// Play and Stop share one location; the tables show Play only when stopped and Stop only
		/// when playing, and they enable Edit, Delete and Play only when stopped with a selection.
		/// </summary>
		private void SetupControlHashes() {
			this.ManagedControls = new ArrayList();
			this.ManagedControls.Add(EditButton);
			this.ManagedControls.Add(DeleteButton);
			this.ManagedControls.Add(PlayButton);
			this.ManagedControls.Add(StopButton);

			String Edit = EditButton.Text, Delete = DeleteButton.Text, Play = PlayButton.Text, Stop = StopButton.Text;
			String T = "pt", F = "pf", S = "st", N = "sf";

			this.ControlsEnabled = new Hashtable();
			ControlsEnabled[Edit + T + S] = false;
			ControlsEnabled[Edit + T + N] = false;
			ControlsEnabled[Edit + F + S] = true;
			ControlsEnabled[Edit + F + N] = false;

			ControlsEnabled[Delete + T + S] = false;
			ControlsEnabled[Delete + T + N] = false;
			ControlsEnabled[Delete + F + S] = true;
			ControlsEnabled[Delete + F + N] = false;

			ControlsEnabled[Play + T + S] = false;
			ControlsEnabled[Play + T + N] = false;
			ControlsEnabled[Play + F + S] = true;
			ControlsEnabled[Play + F + N] = false;

			ControlsEnabled[Stop + T + S] = true;
			ControlsEnabled[Stop + T + N] = true;
			ControlsEnabled[Stop + F + S] = false;
			ControlsEnabled[Stop + F + N] = false;


			this.ControlsVisible = new Hashtable();
			ControlsVisible[Edit + T + S] = true;
			ControlsVisible[Edit + T + N] = true;
			ControlsVisible[Edit + F + S] = true;
			ControlsVisible[Edit + F + N] = true;

			ControlsVisible[Delete + T + S] = true;
			ControlsVisible[Delete + T + N] = true;
			ControlsVisible[Delete + F + S] = true;
			ControlsVisible[Delete + F + N] = true;

			ControlsVisible[Play + T + S] = false;
			ControlsVisible[Play + T + N] = false;
			ControlsVisible[Play + F + S] = true;
			ControlsVisible[Play + F + N] = true;

			ControlsVisible[Stop + T + S] = true;
			ControlsVisible[Stop + T + N] = true;
			ControlsVisible[Stop + F + S] = false;
			ControlsVisible[Stop + F + N] = false;
		}

		private void SetupToolTips() {
			SlideshowManagerToolTips.SetToolTip(SlideshowCollection, "This is the list of slideshows you have created.  If this list is empty, click the \"New\" button.");
			SlideshowManagerToolTips.SetToolTip(NewButton, "Click to create a new slideshow.");
			SlideshowManagerToolTips.SetToolTip(EditButton, "Click to edit the slideshow selected in the slideshow list.");
			SlideshowManagerToolTips.SetToolTip(DeleteButton, "Click to delete the slideshow selected in the slideshow list.");
			SlideshowManagerToolTips.SetToolTip(PlayButton, "Click to play the slideshow selected in the slideshow list.");
			SlideshowManagerToolTips.SetToolTip(StopButton, "Click to stop playing the currently playing slideshow.");
			SlideshowManagerToolTips.SetToolTip(AutoHide, "If this option is checked, then the Desktop Slideshow window will be hidden when you click the\n\"Play\" button.  To restore it, right-click the Desktop Slideshow icon in the system tray and\nchoose \"Show Window\".");
			SlideshowManagerToolTips.SetToolTip(AutoPlay, "Check this option to automatically play the checked slideshow in the slideshow list when Desktop Slideshow is run");
		}

		private void DeleteSlideshowStorage(Slideshow Sld) {
			DeleteSlideshowStorage(Sld.GetFilename());
		}

		/// <summary>
		/// Removes the file from isolated storage by name, without touching AllSlideshows.
		/// </summary>
		private void DeleteSlideshowStorage(String Filename) {
			this.IsoStorage.DeleteFile(Filename);
		}

		/// <summary>
		/// Each stored file ending in .slideshow becomes one list entry, in the order GetFileNames
		/// returns them.
		/// </summary>
		private void PopulateCollection() {
			String[] Filenames = IsoStorage.GetFileNames("*.slideshow");
			foreach (String Filename in Filenames) {
				Slideshow NewSlideshow = LoadFromIsolatedStorage(Filename);
				AllSlideshows.Add(NewSlideshow);
			}
			CollectionChangedHelper();
		}

		/// <summary>
		/// Returns null when no stored file matches the name; otherwise it returns the deserialized
		/// Slideshow.
		/// </summary>
		private Slideshow LoadFromIsolatedStorage(String name) {
			if (IsoStorage.GetFileNames(name).Length > 0) {
				using (Stream tmpstr = new IsolatedStorageFileStream(name, FileMode.Open, IsoStorage)) {
					BinaryFormatter bf = new BinaryFormatter();
					return (Slideshow) bf.Deserialize(tmpstr);
				}
			}
			return null;
		}

		/// <summary>
		/// Falls back to the default settings when no settings file has been saved yet.
		/// </summary>
		private SlideshowManagerSettings GetSettings() {
			if (IsoStorage.GetFileNames(SlideshowManager.SettingsFile).Length > 0) {
				using (Stream tmpstr = new IsolatedStorageFileStream(SlideshowManager.SettingsFile, FileMode.Open, IsoStorage)) {
					BinaryFormatter bf = new BinaryFormatter();
					return (SlideshowManagerSettings) bf.Deserialize(tmpstr);
				}
			}
			return new SlideshowManagerSettings();
		}

		private void SaveSettings() {
			// FileMode.Create replaces the previous settings file each time.
			using (Stream tmpstr = new IsolatedStorageFileStream(SlideshowManager.SettingsFile, FileMode.Create, IsoStorage)) {
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(tmpstr, Settings);
			}
		}

		/// <summary>
		/// Checks if there is currently a running DesktopSlideshow process.  If there is, returns
		/// false; otherwise, returns true.
		/// </summary>
		/// <returns>true if it is OK to start Desktop Slideshow, false otherwise</returns>
		static private bool DoSingleInstanceCheck() {
			// Start is allowed when no PID file exists, or when no running process with this
			// process name has the stored id, so a file left by an ended run does not block.
			bool OkToStart = false;

			IsolatedStorageFile IsoStorage = IsolatedStorageFile.GetUserStoreForAssembly();
			String[] PIDFiles = IsoStorage.GetFileNames("PID");
			if (PIDFiles.Length == 0) {
				OkToStart = true;
			}
			else {
				String PIDFilename = PIDFiles[0];
				using (Stream tmpstr = new IsolatedStorageFileStream(PIDFilename, FileMode.Open, IsoStorage)) {
					if (tmpstr != null) {
						BinaryFormatter bf = new BinaryFormatter();
						int PID = (int) bf.Deserialize(tmpstr);

						System.Diagnostics.Process[] Processes = System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName);
						OkToStart = true;
						foreach (System.Diagnostics.Process Proc in Processes) {
							if (Proc.Id == PID) {
								OkToStart = false;
							}
						}

						// Clearing the old PID files here leaves CreatePIDFile to write a fresh
						// one for this process.
						if (OkToStart) {
							// if we are allowing a new Desktop Slideshow to be created, but there are PID files
							// out there, kill them...
							CleanupPIDFiles();
						}
					}
				}
			}

			return OkToStart;
		}

		/// <summary>
		/// Mark this instance as the active process by creating a PID file for this process.
		/// </summary>
		static private void CreatePIDFile() {
			IsolatedStorageFile IsoStorage = IsolatedStorageFile.GetUserStoreForAssembly();
			// FileMode.Create overwrites any existing PID file with this process's id.
			using (Stream tmpstr = new IsolatedStorageFileStream("PID", FileMode.Create, IsoStorage)) {
				int PID = System.Diagnostics.Process.GetCurrentProcess().Id;
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(tmpstr, PID);
			}
		}

		/// <summary>
		/// Deletes all the PID files in the DesktopSlideshow area in the user's isolated storage.
		/// </summary>
		static private void CleanupPIDFiles() {
			IsolatedStorageFile IsoStorage = IsolatedStorageFile.GetUserStoreForAssembly();
			String[] PIDFiles = IsoStorage.GetFileNames("PID");
			foreach (String PIDFile in PIDFiles) {
				// Failures are ignored one file at a time, so the remaining files are still tried.
				try {
					IsoStorage.DeleteFile(PIDFile);
				}
				catch (System.Exception) {
					// who cares if this isn't possible; it will get cleaned up later...
				}
			}
		}

	}
}
