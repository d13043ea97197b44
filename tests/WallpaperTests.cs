/*
 * Sets wallpapers through Wallpaper.Set and checks what it leaves behind: the style values under
 * the current user's Control Panel\Desktop registry key, and the pixels of the image read back by
 * CurrentWallpaper.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DesktopSlideshow.Tests
{
	/// <summary>
	/// The branches of Wallpaper.Set: the registry values of each style, the zoomed picture
	/// composed to the screen, and the file-name label.
	/// </summary>
	public class WallpaperTests : TestSupport
	{
		[Theory]
		[InlineData(Wallpaper.Style.Tiled, "1", "1")]
		[InlineData(Wallpaper.Style.Centered, "1", "0")]
		[InlineData(Wallpaper.Style.Stretched, "2", "0")]
		[InlineData(Wallpaper.Style.Zoomed, "1", "0")]
		public void EachStyleWritesItsRegistryValues(Wallpaper.Style style, string wallpaperStyle, string tile)
		{
			Wallpaper.Set(Picture("a.png", 8, 8, Color.Red), style, false);
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
			{
				Assert.Equal(wallpaperStyle, key.GetValue("WallpaperStyle"));
				Assert.Equal(tile, key.GetValue("TileWallpaper"));
			}
		}

		[Fact]
		public void ZoomedScalesToTheScreenAndCentres()
		{
			Size screen = SystemInformation.PrimaryMonitorSize;
			Wallpaper.Set(Picture("tall.png", 10, 20, Color.Red), Wallpaper.Style.Zoomed, false);
			// A 10×20 picture zoomed to the screen height H is H/2 wide and centred, so on a
			// 1920×1080 screen it spans 540 pixels and left is (1920 − 540) / 2 = 690.
			int left = (screen.Width - screen.Height / 2) / 2;
			using (Bitmap b = CurrentWallpaper())
			{
				Assert.Equal(screen, b.Size);
				Assert.Equal(Color.Red.ToArgb(), b.GetPixel(left + 4, screen.Height / 2).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), b.GetPixel(screen.Width - left - 5, screen.Height / 2).ToArgb());
				// Four pixels left of the picture's edge is the margin, which must not be red.
				Assert.NotEqual(Color.Red.ToArgb(), b.GetPixel(left - 4, screen.Height / 2).ToArgb());
			}
		}

		[Fact]
		public void LabelIsDrawnAtTheTopRight()
		{
			Wallpaper.Set(Picture("label.png", 300, 100, Color.Red), Wallpaper.Style.Tiled, true);
			using (Bitmap b = CurrentWallpaper())
			{
				// With the label on, a pixel near the top-right corner is black, while one at the
				// left edge stays red.
				Assert.Equal(Color.Black.ToArgb(), b.GetPixel(297, 3).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), b.GetPixel(3, 50).ToArgb());
			}
		}
	}
}
