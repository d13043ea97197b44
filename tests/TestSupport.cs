using System;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DesktopSlideshow.Tests
{
	/// <summary>
	/// Base of the tests: a clean isolated store of the program, the registry key the desktop has,
	/// a folder for pictures, and ways to reach the program's own members and answer its dialogs.
	/// </summary>
	public abstract class TestSupport : IDisposable
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		protected readonly IsolatedStorageFile Store;
		protected readonly string Pictures = Path.Combine(Path.GetTempPath(), "slideshow-tests-" + Guid.NewGuid().ToString("N"));
		protected static readonly string WallpaperFile = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");

		protected TestSupport()
		{
			Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Close();
			Directory.CreateDirectory(Pictures);
			using (SlideshowManager m = new SlideshowManager())
			{
				Store = Get<IsolatedStorageFile>(m, "IsoStorage");
			}
		}

		public void Dispose()
		{
			foreach (string f in Store.GetFileNames("*"))
			{
				Store.DeleteFile(f);
			}
			Directory.Delete(Pictures, true);
		}

		protected static T Get<T>(object o, string name)
		{
			return (T) o.GetType().GetField(name, Any).GetValue(o);
		}

		protected static object Call(object o, string name, params object[] args)
		{
			Type t = o as Type ?? o.GetType();
			return t.GetMethod(name, Any).Invoke(o is Type ? null : o, args);
		}

		/// <summary>Clicks a button of the main window or a menu item of its tray, by field name.</summary>
		protected static void Click(object form, string control)
		{
			Call(form, control + "_Click", form, EventArgs.Empty);
		}

		/// <summary>Once a form of that type opens, runs the answer on it (on the dialog's own loop).</summary>
		protected static void WhenOpen(string formType, Action<Form> answer)
		{
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (t.Enabled && f.GetType().Name == formType && f.Visible)
					{
						t.Stop();
						answer(f);
						return;
					}
				}
			};
			t.Start();
		}

		protected static void Press(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Button && c.Text == text)
				{
					((Button) c).PerformClick();
					return;
				}
			}
			throw new InvalidOperationException("no button " + text);
		}

		protected string Picture(string name, int width, int height, Color color)
		{
			string path = Path.Combine(Pictures, name);
			using (Bitmap b = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(color);
				}
				b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}

		protected static Slideshow Show(string name, params string[] sources)
		{
			Slideshow s = new Slideshow();
			s.Name = name;
			s.Interval = new TimeSpan(0, 0, 5);
			foreach (string src in sources)
			{
				s.AddSource(new Source(src));
			}
			return s;
		}

		protected void Save(string file, object o)
		{
			using (Stream s = new IsolatedStorageFileStream(file, FileMode.Create, Store))
			{
				new BinaryFormatter().Serialize(s, o);
			}
		}

		protected object Load(string file)
		{
			using (Stream s = new IsolatedStorageFileStream(file, FileMode.Open, Store))
			{
				return new BinaryFormatter().Deserialize(s);
			}
		}

		protected static Bitmap CurrentWallpaper()
		{
			return new Bitmap(new MemoryStream(File.ReadAllBytes(WallpaperFile)));
		}
	}
}
