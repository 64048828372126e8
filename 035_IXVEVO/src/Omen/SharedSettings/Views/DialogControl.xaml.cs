/*
 * Turns the dialog parameters into property pages, one per key in the parameters' enumeration
 * order. Each page's content is that key's FrameworkElement value. The one reserved key instead
 * names the page to open first. Clicking a navigation entry opens its page unless that page is
 * already active.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.SharedSettings.Registration;
using IXVEVO.Omen.SharedSettings.ViewModels;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.SharedSettings.Views
{
    public partial class DialogControl
    {
        private readonly DialogControlViewModel _vm;

        public DialogControl(IDialogParameters parameters)
        {
            InitializeComponent();
            // The view model comes from the DataContext set in XAML, so it can only be read after
            // InitializeComponent.
            _vm = DataContext as DialogControlViewModel;

            var navigatePropertyPageOverride = string.Empty;
            foreach (var key in parameters.Keys)
            {
                if (key == "navigatePropertyPageOverride")
                {
                    parameters.TryGetValue("navigatePropertyPageOverride", out navigatePropertyPageOverride);
                }
                else
                {
                    var content = parameters.GetValue<FrameworkElement>(key);
                    _vm.PropertyPages.Add(new PropertyPage(key, content));
                }
            }

            // Example: keys General and Notifications plus the override key with value
            // Notifications open Notifications. Without the override key, General opens. With no
            // pages, nothing is navigated.
            if (_vm.PropertyPages.Count > 0 && !string.IsNullOrEmpty(navigatePropertyPageOverride))
            {
                _vm.NavigatePropertyPage(navigatePropertyPageOverride);
                return;
            }

            if (_vm.PropertyPages.Count > 0)
            {
                var firstPage = _vm.PropertyPages.First();
                _vm.NavigatePropertyPage(firstPage.Name);
            }
        }

        private void NavigationBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Expects the clicked element's DataContext to be the PropertyPage bound to that
            // navigation entry.
            var propertyPage = (e.Source as FrameworkElement).DataContext as PropertyPage;
            if (propertyPage.IsActive)
            {
                return;
            }

            _vm.NavigatePropertyPage(propertyPage.Name);
        }
    }
}
