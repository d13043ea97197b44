/*
 * Drives the main window through its own click and tick handlers. Dialogs are answered by WhenOpen
 * timers, which are queued before the click that opens them because a modal dialog blocks the
 * handler. Each test seeds the isolated store with shows and settings, starts a manager, and
 * checks its controls, the saved files, the wallpaper file and the desktop registry key.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DesktopSlideshow.Tests
{
	/// <summary>
	/// The jobs of the main window, driven through its own handlers as its buttons and tray menu do.
	/// </summary>
	public class SlideshowManagerTests : TestSupport
	{
		private SlideshowManager Start()
		{
			SlideshowManager m = new SlideshowManager();
			m.Show();
			return m;
		}

		private static CheckedListBox List(SlideshowManager m)
		{
			return Get<CheckedListBox>(m, "SlideshowCollection");
		}

		private void SaveSettings(bool autoHide, bool autoPlay, string autoPlaySlideshow)
		{
			SlideshowManagerSettings s = new SlideshowManagerSettings();
			s.AutoHide = autoHide;
			s.AutoPlay = autoPlay;
			s.AutoPlaySlideshow = autoPlaySlideshow;
			Save("SlideshowManagerSettings", s);
		}

		/// <summary>
		/// Stores the show under the file name it computes itself, so the manager lists it at
		/// start.
		/// </summary>
		private void SaveShow(Slideshow s)
		{
			Save(s.GetFilename(), s);
		}

		[Fact]
		public void StartListsSavedShowsAndAppliesSettings()
		{
			SaveShow(Show("Beach"));
			// AutoHide is on and AutoPlay off, so the checkboxes must show these values and not
			// their defaults.
			SaveSettings(true, false, "");
			using (SlideshowManager m = Start())
			{
				Assert.Equal("Beach", Assert.Single(List(m).Items).ToString());
				Assert.True(Get<CheckBox>(m, "AutoHide").Checked);
				Assert.False(Get<CheckBox>(m, "AutoPlay").Checked);
				NotifyIcon tray = Get<NotifyIcon>(m, "TrayIcon");
				Assert.True(tray.Visible);
				Assert.Equal(6, tray.ContextMenu.MenuItems.Count);
			}
		}

		[Fact]
		public void SecondStartIsRefusedWithTheDialog()
		{
			// Writes this process's id into the PID file, so Main finds a live instance already
			// running.
			Call(typeof(SlideshowManager), "CreatePIDFile");
			string text = null;
			Image picture = null;
			// This is registered before Main because the dialog is modal. Controls 0 and 2 are its
			// picture and its message.
			WhenOpen("SingleInstanceDialog", f =>
			{
				text = f.Controls[2].Text;
				picture = ((PictureBox) f.Controls[0]).Image;
				Press(f, "OK");
			});
			Call(typeof(SlideshowManager), "Main");
			Assert.Contains("already running", text);
			Assert.NotNull(picture);
			// The refused start must leave the PID file holding the first instance's id.
			Assert.Equal(Process.GetCurrentProcess().Id, (int) Load("PID"));
		}

		[Fact]
		public void StalePidFileIsRemoved()
		{
			// This process has already exited, so the id saved below names no running instance.
			Process gone = Process.Start("true");
			gone.WaitForExit();
			Save("PID", gone.Id);
			// The check passes and deletes the stale file instead of refusing the start.
			Assert.True((bool) Call(typeof(SlideshowManager), "DoSingleInstanceCheck"));
			Assert.Empty(Store.GetFileNames("PID"));
		}

		/// <summary>
		/// Queues answers for the next edit dialog: a name, extra sources, a 10-second interval and
		/// random order, then OK or Cancel.
		/// </summary>
		private void AnswerEditDialog(string name, bool ok, params string[] sources)
		{
			WhenOpen("EditSlideshowDialog", f =>
			{
				Get<TextBox>(f, "NameBox").Text = name;
				foreach (string src in sources)
				{
					Get<ListBox>(f, "SourcesList").Items.Add(new Source(src));
				}
				Get<NumericUpDown>(f, "Seconds").Value = 10;
				Get<ComboBox>(f, "OrderBox").SelectedItem = DisplayOrderEnum.Random;
				Press(f, ok ? "OK" : "Cancel");
			});
		}

		[Fact]
		public void NewShowIsSavedOnOkAndDroppedOnCancel()
		{
			string picture = Picture("a.png", 4, 4, Color.Red);
			using (SlideshowManager m = Start())
			{
				// Cancel on a new show must add nothing to the list or to the store.
				AnswerEditDialog("Trip", false, picture);
				Click(m, "NewButton");
				Assert.Empty(List(m).Items);
				Assert.Empty(Store.GetFileNames("*.slideshow"));

				// The Pictures folder goes in as a second source and is checked below as a
				// Directory source.
				AnswerEditDialog("Trip", true, picture, Pictures);
				Click(m, "NewButton");
				Assert.Equal("Trip", List(m).Items[0].ToString());

				// A slash in the name must not make a subfolder. The file name carries it escaped
				// as _0047, and Load below finds the show under that name.
				AnswerEditDialog("Trip/2026", true, picture);
				Click(m, "NewButton");
				Assert.Equal("Trip/2026", List(m).Items[1].ToString());
			}
			Assert.Equal("Trip/2026", ((Slideshow) Load("Trip_00472026.slideshow")).Name);
			Slideshow saved = (Slideshow) Load("Trip.slideshow");
			Assert.Equal(2, saved.NumSources);
			Assert.Equal(SourceTypeEnum.Directory, saved.GetSource(1).type);
			Assert.Equal(new TimeSpan(0, 0, 10), saved.Interval);
			Assert.Equal(DisplayOrderEnum.Random, saved.DisplayOrder);
		}

		[Fact]
		public void EditRenamesTheFileOrKeepsTheShowOnCancel()
		{
			SaveShow(Show("Old"));
			using (SlideshowManager m = Start())
			{
				// Edit acts on the selected item, so the item is selected before each click.
				List(m).SelectedIndex = 0;
				AnswerEditDialog("Changed", false);
				Click(m, "EditButton");
				Assert.Equal("Old", List(m).Items[0].ToString());
				// The interval is still the 5 seconds from Show, so the cancelled 10-second edit
				// was not saved.
				Assert.Equal(TimeSpan.FromSeconds(5), ((Slideshow) Load("Old.slideshow")).Interval);

				List(m).SelectedIndex = 0;
				AnswerEditDialog("New", true);
				Click(m, "EditButton");
				Assert.Equal("New", List(m).Items[0].ToString());
				// After a saved edit the selection is cleared, and Edit stays disabled until
				// something is selected again.
				Assert.Equal(-1, List(m).SelectedIndex);
				Assert.False(Get<Button>(m, "EditButton").Enabled);
			}
			// The rename saved New.slideshow and removed Old.slideshow.
			Assert.Equal(new[] { "New.slideshow" }, Store.GetFileNames("*.slideshow"));
		}

		[Fact]
		public void DeleteAsksAndClearsAutoPlay()
		{
			SaveShow(Show("Gone"));
			using (SlideshowManager m = Start())
			{
				// Checking the show and AutoPlay makes this the auto-play show, so deleting it
				// must clear both.
				List(m).SetItemChecked(0, true);
				Get<CheckBox>(m, "AutoPlay").Checked = true;
				List(m).SelectedIndex = 0;
				// Delete asks first, and No keeps the show.
				WhenOpen("MessageBoxForm", f => Press(f, "No"));
				Click(m, "DeleteButton");
				Assert.Single(List(m).Items);

				WhenOpen("MessageBoxForm", f => Press(f, "Yes"));
				Click(m, "DeleteButton");
				Assert.Empty(List(m).Items);
				Assert.Empty(Store.GetFileNames("*.slideshow"));
				Assert.False(Get<CheckBox>(m, "AutoPlay").Checked);
				SlideshowManagerSettings s = Get<SlideshowManagerSettings>(m, "Settings");
				Assert.False(s.AutoPlay);
				Assert.Equal("", s.AutoPlaySlideshow);
			}
		}

		[Fact]
		public void PlaySetsTheWallpaperAndSwapsTheButtons()
		{
			Slideshow s = Show("Sea", Picture("a.png", 40, 30, Color.Blue));
			s.DisplayStyle = Wallpaper.Style.Stretched;
			SaveShow(s);
			SaveSettings(true, false, "");
			// The file is removed so that the size read below can only come from the file Play
			// writes.
			File.Delete(WallpaperFile);
			using (SlideshowManager m = Start())
			{
				List(m).SelectedIndex = 0;
				Click(m, "PlayButton");
				Assert.Equal("Desktop Slideshow -- Sea", m.Text);
				Assert.False(Get<Button>(m, "PlayButton").Visible);
				Assert.True(Get<Button>(m, "StopButton").Visible);
				// AutoHide is on from the saved settings, so playing drops the window from the
				// taskbar until Show is chosen from the tray.
				Assert.False(m.ShowInTaskbar);
				// The 5-second interval from Show, in milliseconds.
				Assert.Equal(5000, Get<Timer>(m, "SlideshowTimer").Interval);
				using (Bitmap b = CurrentWallpaper())
				{
					Assert.Equal(new Size(40, 30), b.Size);
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
				{
					// The test expects Stretched to be stored as "2" in the desktop key.
					Assert.Equal("2", key.GetValue("WallpaperStyle"));
				}

				Click(m, "ShowMenuItem");
				Assert.True(m.ShowInTaskbar);
			}
		}

		[Fact]
		public void PlayRefusesAShowWithoutSources()
		{
			SaveShow(Show("Empty"));
			using (SlideshowManager m = Start())
			{
				List(m).SelectedIndex = 0;
				string message = null;
				WhenOpen("MessageBoxForm", f => { message = f.Text; Press(f, "OK"); });
				Click(m, "PlayButton");
				Assert.Equal("Error: No pictures in this slideshow", message);
				Assert.False(Get<bool>(m, "Playing"));
				Assert.Equal("Desktop Slideshow", m.Text);
			}
		}

		[Fact]
		public void TimerAndNextPictureAdvanceInOrder()
		{
			Picture("a.png", 10, 10, Color.Red);
			Picture("b.png", 20, 20, Color.Green);
			Slideshow s = Show("Both", Pictures);
			s.Interval = new TimeSpan(1, 2, 3);
			SaveShow(s);
			using (SlideshowManager m = Start())
			{
				List(m).SelectedIndex = 0;
				Click(m, "PlayButton");
				// 1 h 2 min 3 s is 3600 + 120 + 3 = 3723 seconds, or 3723000 ms.
				Assert.Equal(3723000, Get<Timer>(m, "SlideshowTimer").Interval);
				int first = CurrentWallpaper().Width;
				// In ordered play the pictures are 10 and 20 wide, so a tick moves to the other
				// width and Next wraps back to the first.
				Call(m, "SlideshowTimer_Tick", m, EventArgs.Empty);
				int second = CurrentWallpaper().Width;
				Click(m, "NextPictureMenuItem");
				Assert.NotEqual(first, second);
				Assert.Equal(first, CurrentWallpaper().Width);
			}
		}

		[Fact]
		public void StopAndTheTrayItemStopAndRestart()
		{
			SaveShow(Show("Loop", Picture("a.png", 4, 4, Color.Red)));
			using (SlideshowManager m = Start())
			{
				List(m).SelectedIndex = 0;
				Click(m, "PlayButton");
				Click(m, "StopButton");
				Assert.False(Get<Timer>(m, "SlideshowTimer").Enabled);
				Assert.Equal("Desktop Slideshow", m.Text);
				Assert.True(Get<Button>(m, "PlayButton").Visible);

				MenuItem item = Get<MenuItem>(m, "PauseResumeMenuItem");
				// While stopped, the tray item restarts the selected show and then reads Stop
				// Slideshow. A second click stops it again.
				Click(m, "PauseResumeMenuItem");
				Assert.True(Get<Timer>(m, "SlideshowTimer").Enabled);
				Assert.Equal("Stop Slideshow", item.Text);
				Click(m, "PauseResumeMenuItem");
				Assert.False(Get<bool>(m, "Playing"));
				Assert.Equal("Restart Slideshow", item.Text);

				// With nothing selected the item has no show to restart, so play stays stopped.
				List(m).SelectedIndex = -1;
				Click(m, "PauseResumeMenuItem");
				Assert.False(Get<bool>(m, "Playing"));
				Assert.Equal("Restart Slideshow", item.Text);
			}
		}

		[Fact]
		public void AboutOpensAndExitSavesSettings()
		{
			using (SlideshowManager m = Start())
			{
				string title = null;
				WhenOpen("AboutDialog", f => { title = f.Text; Press(f, "OK"); });
				Click(m, "AboutMenuItem");
				Assert.Equal("About Desktop Slideshow", title);

				// This is changed after start, so the saved value shows that Exit writes the
				// current settings.
				Get<CheckBox>(m, "AutoHide").Checked = true;
				Click(m, "ExitMenuItem");
			}
			// Exit leaves a quit message for the next message loop; the program has none after it.
			Application.DoEvents();
			Assert.True(((SlideshowManagerSettings) Load("SlideshowManagerSettings")).AutoHide);
		}

		[Fact]
		public void AutoPlayStartsTheCheckedShowOrSwitchesOff()
		{
			SaveShow(Show("Auto", Picture("a.png", 4, 4, Color.Red)));
			// AutoPlay names a saved show, so starting the window plays it at once.
			SaveSettings(false, true, "Auto");
			using (SlideshowManager m = Start())
			{
				Assert.True(Get<bool>(m, "Playing"));
				Assert.Equal("Desktop Slideshow -- Auto", m.Text);
			}

			// A name that matches no saved show must turn AutoPlay off and clear the stored name.
			SaveSettings(false, true, "Missing");
			using (SlideshowManager m = Start())
			{
				Assert.False(Get<bool>(m, "Playing"));
				Assert.False(Get<CheckBox>(m, "AutoPlay").Checked);
				Assert.Equal("", Get<SlideshowManagerSettings>(m, "Settings").AutoPlaySlideshow);
			}
		}

		[Fact]
		public void SettingsComeBackAfterClosing()
		{
			SaveShow(Show("Kept", Picture("a.png", 4, 4, Color.Red)));
			using (SlideshowManager m = Start())
			{
				Get<CheckBox>(m, "AutoHide").Checked = true;
				List(m).SetItemChecked(0, true);
				Get<CheckBox>(m, "AutoPlay").Checked = true;
				// Closing must save the settings, and the item's check mark with them.
				m.Close();
			}
			// This manager is only constructed, never shown, so these values must be set while the
			// window is built.
			using (SlideshowManager m = new SlideshowManager())
			{
				Assert.True(Get<CheckBox>(m, "AutoHide").Checked);
				Assert.True(Get<CheckBox>(m, "AutoPlay").Checked);
				Assert.True(List(m).GetItemChecked(0));
			}
		}
	}
}
