using System.Windows;
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows.Threading;
using Prism.Events;
using Prism.Regions;
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Properties;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for GamerHandleField.xaml
    /// </summary>
    public partial class GamerHandleField : UserControl
    {
        /// <summary>
        /// All behavior comes from the XAML and its bindings.
        /// </summary>
        public GamerHandleField()
        {
            InitializeComponent();
            // The view model's constructor is internal, so the container can't wire it; the view builds it.
            DataContext = new ViewModels.GamerHandleFieldViewModel(ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>(), ServiceLocator.Current.GetInstance<Prism.Services.Dialogs.IDialogService>());
        }

    }
}
