/*
 * Code-behind for the cloud game offline notification view; the constructor only loads its XAML
 * layout.
 */
using System.Windows.Controls;

using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for CloudGameOfflineNotification.xaml
    /// </summary>
    public partial class CloudGameOfflineNotification : UserControl
    {
        public CloudGameOfflineNotification()
        {
            InitializeComponent();
        }
    }
}
