/*
 * Sets the Windows desktop wallpaper from an image file. Set loads the image, and for Zoomed first
 * draws it scaled onto a screen-sized canvas. It can stamp the file name through LabelBitmap, then
 * saves the result as a BMP in the temp folder. Next it writes the style values to the current
 * user's desktop registry key, and finally SystemParametersInfo applies the saved file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;

namespace DesktopSlideshow
{
	/// <summary>
	/// Class for dealing with the desktop wallpaper.
	/// </summary>
	public sealed class Wallpaper
	{
		private Wallpaper()
		{
			// This class is not constructable
		}

		/// <summary>
		/// Wallpaper styles, equivalent to how Windows' stlye setting in the
		/// desktop control panel work.
		///
		/// Zoomed is hacked to actually be Centered, since Windows doesn't do it itself.
		/// See Set()
		/// </summary>
		public enum Style
		{
			Tiled,
			Centered,
			Stretched,
			Zoomed
		}

		/// <summary>
		/// Sets the wallpaper
		/// </summary>
		/// <param name="path">Path to the image file.</param>
		/// <param name="style">Style to use.</param>
		/// <param name="labeling">If enabled, writes the filename on the image.</param>
		public static void Set(string path, Wallpaper.Style style, bool labeling)
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);

			// Every call overwrites this same file, and the system call below points the desktop
			// at it.
			string temporary = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");

			using (Bitmap b = new Bitmap(path))
			{
				if (style == Style.Zoomed)
				{
					Size screenSize = SystemInformation.PrimaryMonitorSize;
					Point zoomPos;
					Size zoomedSize;
					using (Bitmap screen = new Bitmap(screenSize.Width, screenSize.Height))
					{
						// The smaller ratio fits the whole image on screen; e.g. a 1000x500 image
						// on 1920x1080 gives min(1.92, 2.16) = 1.92, so 1920x960 drawn at (0, 60).
						double scale = Math.Min((double)screenSize.Width / b.Width, (double)screenSize.Height / b.Height);

						// A scale within 1% of 1 skips resampling and draws the image at its
						// native size instead.
						if (Math.Abs(scale - 1.0) > 0.01)
						{
							zoomedSize = new Size((int)(scale * b.Width), (int)(scale * b.Height));
							zoomPos = new Point(Math.Max(0, (screenSize.Width - zoomedSize.Width) / 2), Math.Max(0, (screenSize.Height - zoomedSize.Height) / 2));

							using (Graphics fg = Graphics.FromImage(screen))
							{
								fg.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
								// Filling with the desktop colour first makes the letterbox bars
								// match the system background.
								fg.FillRectangle(SystemBrushes.Desktop, 0, 0, screenSize.Width, screenSize.Height);
								fg.DrawImage(b, new Rectangle(zoomPos.X, zoomPos.Y, zoomedSize.Width, zoomedSize.Height));
							}
						}
						else
						{
							// Math.Max clamps the offset at zero, so an image slightly larger than
							// the screen is cropped at the right and bottom.
							zoomPos = new Point(Math.Max(0, (screenSize.Width - b.Width) / 2), Math.Max(0, (screenSize.Height - b.Height) / 2));

							using (Graphics fg = Graphics.FromImage(screen))
							{
								fg.FillRectangle(SystemBrushes.Desktop, 0, 0, screenSize.Width, screenSize.Height);
								fg.DrawImage(b, new Rectangle(zoomPos.X, zoomPos.Y, b.Width, b.Height));
							}
						}

						// Labeling the composite puts the name at the screen's top-right corner,
						// not the source image's.
						if (labeling)
							LabelBitmap(screen, path);

						screen.Save(temporary, System.Drawing.Imaging.ImageFormat.Bmp);

						// They fixxored the image, so we have to "resize" it now...
						style = Style.Centered;
					}
				}
				else
				{
					if (labeling)
						LabelBitmap(b, path);

					b.Save(temporary, System.Drawing.Imaging.ImageFormat.Bmp);
				}
			}

			// A Zoomed call arrives here as Centered, so it takes the last branch: WallpaperStyle
			// 1 and TileWallpaper 0.
			if (style == Style.Stretched)
			{
				key.SetValue(@"WallpaperStyle", 2.ToString());
				key.SetValue(@"TileWallpaper", 0.ToString());
			}
			else if (style == Style.Tiled)
			{
				key.SetValue(@"WallpaperStyle", 1.ToString());
				key.SetValue(@"TileWallpaper", 1.ToString());
			}
			else
			{
				key.SetValue(@"WallpaperStyle", 1.ToString());
				key.SetValue(@"TileWallpaper", 0.ToString());
			}
			key.Close();

			// The flags save the setting to the user profile and broadcast the change so the
			// desktop refreshes.
			Wallpaper.SystemParametersInfo(Wallpaper.SPI_SETDESKWALLPAPER, 0, temporary, (Wallpaper.SPIF_UPDATEINIFILE | Wallpaper.SPIF_SENDWININICHANGE));
		}

		private const int SPI_SETDESKWALLPAPER = 20;
		private const int SPIF_UPDATEINIFILE = 0x01;
		private const int SPIF_SENDWININICHANGE = 0x02;
		[DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
		private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

		private static void LabelBitmap(Bitmap b, string path)
		{
			using (Graphics g = Graphics.FromImage(b))
			{
				using (Font font = new Font("Verdana", 12))
				{
					using (Brush blackBrush = new SolidBrush(Color.Black))
					{
						using (Brush whiteBrush = new SolidBrush(Color.White))
						{
							string filename = Path.GetFileName(path);

							float paddingWidth = 10.0F;
							float paddingHeight = 6.0F;

							SizeF size = g.MeasureString(filename, font);
							SizeF paddedSize = new SizeF(size.Width + paddingWidth, size.Height + paddingHeight);

							// The black box is right-aligned one pixel below the top edge. The
							// text is then inset by half the padding on each axis, which centres
							// it in the box.
							g.FillRectangle(blackBrush, (int)(b.Width - paddedSize.Width), 1, (int)paddedSize.Width, (int)paddedSize.Height);
							g.DrawString(filename, font, whiteBrush, new PointF(b.Width - paddedSize.Width + paddingWidth / 2, 1 + paddingHeight / 2));
						}
					}
				}
			}
		}
	}
}
