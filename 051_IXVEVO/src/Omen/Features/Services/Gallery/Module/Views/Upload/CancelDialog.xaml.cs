namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    using System.Windows;
    using System.Windows.Controls;
    using IXVEVO.Omen.Core.Common.DPI;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;

    /// <summary>
    /// Interaction logic for CancelDialog.xaml
    /// </summary>
    public partial class CancelDialog : ScaledDialog
    {
        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="CancelDialog" /> class.
        /// </summary>
        public CancelDialog()
        {
            this.InitializeComponent();
            // Each dialog gets a fresh CancelDialogViewModel, so no state carries over between
            // instances.
            this.DataContext = new CancelDialogViewModel();
        }
    }
}
