using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for ProfileStatus.xaml
    /// </summary>
    public partial class ProfileStatus : UserControl
    {        
        public ProfileStatus()
        {
            // Localized strings are loaded before InitializeComponent so the XAML's resource
            // lookups find them.
            IXVEVO.UnifiedLogin.Utilities.LocalizationUtility.LoadLocalizedResourceDictionary();           
            InitializeComponent();

            // The inner content is created in code and handed the current DataContext.
            ProfileStatusContent content = new ProfileStatusContent();
            StatusContent.Content = content;
            // This binds DataContext to this control's, so a DataContext set later is passed on
            // as well.
            content.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding(nameof(DataContext)) { Source = this });
        }
    }
}
