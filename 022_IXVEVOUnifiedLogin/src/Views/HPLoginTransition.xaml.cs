using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UnifiedLogin.Views
{
        /// <summary>
        /// Interaction logic for HPLoginTransition.xaml
        /// </summary>
        public partial class HPLoginTransition : UserControl
        {
            /// <summary>
            /// Set only from DataContextChanged; null until an HPLoginTransitionViewModel becomes
            /// the DataContext.
            /// </summary>
            private HPLoginTransitionViewModel _vm;
            public HPLoginTransition()
            {
                InitializeComponent();
                // The view model's constructor is internal, so the container can't wire it; the view builds it.
                _vm = new HPLoginTransitionViewModel(CommonServiceLocator.ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>());
                DataContext = _vm;
            }

            private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                _vm = DataContext as HPLoginTransitionViewModel;
            }
        }
}
