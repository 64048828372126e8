/*
 * Code-behind for the screenshots view that only loads its markup; any behavior comes from the
 * XAML and its bindings.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Gallery.Common.Services;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Prism.Commands;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.MyScreenshots
{
    /// <summary>
    /// GalleryMyScreenshots.xaml 的交互逻辑
    /// </summary>
    public partial class GalleryMyScreenshots : UserControl
    {
        public GalleryMyScreenshots()
        {
            InitializeComponent();
        }

    }
}
