/*
 * Code-behind for the dialog view; the constructor only loads its XAML.
 */
using IXVEVO.Omen.SharedSettings.DPI;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.AppRating.Module
{
    public partial class AppRatingControl : ScaledDialog
    {
        public AppRatingControl()
        {
            this.InitializeComponent();
        }
    }
}
