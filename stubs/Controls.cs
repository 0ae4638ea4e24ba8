// Stand-in for the WPFCommonControls library: the bitmap conversion and the theme switcher that
// the host sets.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFCommonControls.ExtensionMethods
{
	public static class BitmapExtensions
	{
		public static ImageSource ConvertToImageSource(this Bitmap bitmap)
		{
			using var stream = new MemoryStream();
			bitmap.Save(stream, ImageFormat.Png);
			stream.Position = 0;
			return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
		}
	}
}

namespace WPFCommonControls.Themes
{
	/// <summary>
	/// The host's themes; the first of AvailableThemes is its default.
	/// </summary>
	public sealed class ApplicationThemeSwitcher
	{
		public static ApplicationThemeSwitcher Instance { get; set; }

		public IList<string> AvailableThemes { get; } = new List<string>();

		public string CurrentTheme { get; set; }
	}
}
