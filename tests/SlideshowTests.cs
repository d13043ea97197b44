/*
 * Checks Slideshow and Source directly: how a path is classified, what a folder source yields
 * after Reset, ordered and random draws, the error for an empty show, file naming, and a binary
 * round trip. The last test builds the edit dialog to check its zero-interval rule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

namespace DesktopSlideshow.Tests
{
	/// <summary>
	/// The rules that playing rests on: which sources count, what a folder yields, and the order
	/// of the pictures; and how a show is named and kept.
	/// </summary>
	public class SlideshowTests : TestSupport
	{
		/// <summary>
		/// Takes count pictures in a row from one show, advancing it each time.
		/// </summary>
		private static List<string> Draw(Slideshow s, int count)
		{
			List<string> drawn = new List<string>();
			for (int i = 0; i < count; i++)
			{
				drawn.Add(s.GetNextPicture());
			}
			return drawn;
		}

		[Fact]
		public void SourceTypeFollowsThePath()
		{
			// An upper-case extension still counts as a picture file.
			string picture = Picture("a.JPG", 2, 2, Color.Red);
			string text = Path.Combine(Pictures, "notes.txt");
			File.WriteAllText(text, "");
			Assert.Equal(SourceTypeEnum.Directory, Source.GetTypeFromPath(Pictures));
			Assert.Equal(SourceTypeEnum.File, Source.GetTypeFromPath(picture));
			// An existing non-picture file, a missing file and an empty path are all BADTYPE.
			Assert.Equal(SourceTypeEnum.BADTYPE, Source.GetTypeFromPath(text));
			Assert.Equal(SourceTypeEnum.BADTYPE, Source.GetTypeFromPath(Path.Combine(Pictures, "missing.png")));
			Assert.Equal(SourceTypeEnum.BADTYPE, Source.GetTypeFromPath(""));
		}

		[Fact]
		public void ResetScansTheTopOfAFolderAndOrderWraps()
		{
			string a = Picture("a.png", 2, 2, Color.Red);
			string b = Picture("b.gif", 2, 2, Color.Red);
			File.WriteAllText(Path.Combine(Pictures, "c.txt"), "");
			// The picture copied into this subfolder must not be drawn, because only the folder's
			// top level is scanned.
			Directory.CreateDirectory(Path.Combine(Pictures, "sub"));
			File.Copy(a, Path.Combine(Pictures, "sub", "d.png"));
			Slideshow s = Show("Folder", Pictures);
			s.Reset();
			List<string> drawn = Draw(s, 3);
			// Two pictures are drawn three times, so the third draw wraps back to the first.
			Assert.Equal(drawn[0], drawn[2]);
			drawn.RemoveAt(2);
			// The folder scan order is not fixed, so the two draws are sorted before comparing.
			drawn.Sort(StringComparer.Ordinal);
			Assert.Equal(new[] { a, b }, drawn);
		}

		[Fact]
		public void RandomOrderDrawsFromAllPictures()
		{
			Picture("a.png", 2, 2, Color.Red);
			Picture("b.png", 2, 2, Color.Red);
			Picture("c.png", 2, 2, Color.Red);
			Slideshow s = Show("Random", Pictures);
			s.DisplayOrder = DisplayOrderEnum.Random;
			s.Reset();
			// Draws 60 times from three pictures; every draw must come from the folder, and at
			// least two must differ.
			List<string> drawn = Draw(s, 60);
			Assert.All(drawn, p => Assert.StartsWith(Pictures, p));
			Assert.True(new HashSet<string>(drawn).Count > 1);
		}

		[Fact]
		public void AShowWithNoPicturesAsksForReset()
		{
			Slideshow s = Show("Nothing", Pictures);
			// An empty folder leaves nothing to draw, so GetNextPicture throws instead of
			// returning a path.
			s.Reset();
			SlideshowException e = Assert.Throws<SlideshowException>(() => s.GetNextPicture());
			Assert.Contains("call Reset() first", e.Message);
		}

		[Fact]
		public void FilenameEscapesDriveAndFolderSeparators()
		{
			Assert.Equal("a_0058b_0092c.slideshow", Show("a:b\\c").GetFilename());
		}

		[Fact]
		public void ARoundTripKeepsTheShowAndItsRandomOrder()
		{
			Picture("a.png", 2, 2, Color.Red);
			Slideshow s = Show("Kept", Pictures);
			s.DisplayStyle = Wallpaper.Style.Zoomed;
			s.DisplayOrder = DisplayOrderEnum.Random;
			s.LabelImages = true;
			MemoryStream m = new MemoryStream();
			new BinaryFormatter().Serialize(m, s);
			m.Position = 0;
			Slideshow loaded = (Slideshow) new BinaryFormatter().Deserialize(m);
			Assert.Equal("Kept", loaded.Name);
			Assert.Equal(Pictures, loaded.GetSource(0).location);
			Assert.Equal(Wallpaper.Style.Zoomed, loaded.DisplayStyle);
			Assert.Equal(TimeSpan.FromSeconds(5), loaded.Interval);
			Assert.True(loaded.LabelImages);
			// The loaded show is reset before drawing. With one picture, even random order must
			// return that picture.
			loaded.Reset();
			Assert.EndsWith("a.png", loaded.GetNextPicture());
		}

		[Fact]
		public void EditDialogRefusesAZeroInterval()
		{
			// The fresh show's interval leaves OK disabled, and one minute enables it.
			using (EditSlideshowDialog d = new EditSlideshowDialog(new Slideshow()))
			{
				Button ok = Get<Button>(d, "OkButton");
				Assert.False(ok.Enabled);
				Get<NumericUpDown>(d, "Minutes").Value = 1;
				Assert.True(ok.Enabled);
			}
		}
	}
}
