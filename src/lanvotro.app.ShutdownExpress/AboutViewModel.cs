/*
 * Supplies the About window's bindings: the version text from App.VersionString and a logo decoded
 * from an embedded PNG resource.
 */
using System;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.ComponentModel;
 
namespace lanvotro.app.ShutdownExpress
{
	/// <summary> About表示のViewModelクラス </summary>
	internal class AboutViewModel : INotifyPropertyChanged
	{
		public string Version { get { return App.VersionString; } }

		public BitmapImage AboutLogo
		{
			get
			{
				// Each read opens the resource again and decodes a fresh image; nothing is cached
				// between reads.
				using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
					"lanvotro.app.ShutdownExpress.Embedded_Images.AboutLogo.png"))
				{
					var bitmap = new BitmapImage();
					bitmap.BeginInit();
					// Read at EndInit, since the stream is closed on return.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;
					bitmap.StreamSource = stream;
					bitmap.EndInit();
					return bitmap;
				}
			}
		}

		/// <summary>
		/// Part of INotifyPropertyChanged; none of this class's properties has a setter.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null) PropertyChanged(this, e);
		}

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
