/*
 * Contract for turning a URI into a WPF BitmapImage.
 */
using System;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Core.Common.Imaging
{
    public interface IImageSourceProvider
    {
        BitmapImage CreateImageSource(Uri uri);
    }
}
