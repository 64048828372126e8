using CommonServiceLocator;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Core.UI.Common.NetworkImage
{
    /// <summary>
    /// Image that shows the picture at ImageUrl, loaded through the registered IImageCacheService
    /// (straight from the URL when none is registered).
    /// </summary>
    public class NetworkImage : Image
    {
        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(NetworkImage),
                new PropertyMetadata(null, async (d, e) => await ((NetworkImage)d).RefreshImage((string)e.NewValue)));

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public static Task RefreshNetworkImageSource(NetworkImage image)
        {
            return image.RefreshImage(image.ImageUrl);
        }

        public async Task RefreshImage(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Source = null;
                return;
            }
            try
            {
                IImageCacheService cacheService = null;
                try
                {
                    cacheService = ServiceLocator.Current.GetInstance<IImageCacheService>();
                }
                catch (Exception)
                {
                }

                var bitmap = new BitmapImage();
                if (cacheService != null)
                {
                    string fileName = await cacheService.DownloadImageAsync(url);
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = new MemoryStream(File.ReadAllBytes(fileName));
                    bitmap.EndInit();
                }
                else
                {
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(url);
                    bitmap.EndInit();
                }
                // The URL may have changed while the image was loading.
                if (url == ImageUrl)
                {
                    Source = bitmap;
                }
            }
            catch (Exception)
            {
                Source = null;
            }
        }
    }
}
