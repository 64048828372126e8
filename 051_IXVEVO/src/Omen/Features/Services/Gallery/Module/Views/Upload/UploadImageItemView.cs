/*
 * A plain user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadImageItemView.xaml
    /// </summary>
    public partial class UploadImageItemView : UserControl
    {
        public UploadImageItemView()
        {
            InitializeComponent();
        }
    }
}
