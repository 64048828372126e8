/*
 * Backs the main macros screen. The constructor calls Initialize on the injected macro model, then
 * pulls every piece of display state from it and exposes each as a bindable property. That state
 * includes the key images, key modes, column headers, macro list, key assignments, and the delete
 * and welcome masks. The Loaded command also comes from the model. Two header objects are rebuilt
 * on every read. Prism reuses this instance for navigation and runs a startup sanity check each
 * time the view is navigated to.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.MacrosModule.Models;
using IXVEVO.Omen.MacrosModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.ViewModels
{
    /// <summary>
    /// Macros control class that provides the main control screen for Macros
    /// </summary>
    public class MacrosControlViewModel : BindableBase, INavigationAware
    {
        IMenuItem macroMyMacros;
        IMenuItem macroKeyName;
        IMenuItem dataGridMask;

        IMacroModel _macroModel;
        private IMenuItem _delMask;
        private IMenuItem _welcomePage;
        IMenuItem macroKeyAssignment;
        ObservableCollection<MacroKeyAssignment> macroKeyAssignments;
        ObservableCollection<MacroKeyItem> macroItems;
        ObservableCollection<IMenuItem> macroKeyModes;
        ObservableCollection<IMacroKeyDataContent> imgMacroKeys;
        IMenuItem macroImgKeyBoard;
        private ObservableCollection<IMenuItem> _delMaskMessages;
        private ObservableCollection<IMenuItem> _delMaskButtons;
        private IMenuItem welComeTopText;
        private IMenuItem welComeGoButton;
        private ObservableCollection<WelcomeContentMenuItem> welcomeContentCollection;
        /// <summary>
        /// Constructor taking a macro model
        /// </summary>
        /// <param name="macroModel"></param>
        public MacrosControlViewModel(IMacroModel macroModel)
        {
            // Initialize model
            _macroModel = macroModel;
            // Initialize is the first model call, so all of the reads below happen after it.
            _macroModel.Initialize();
            _welcomePage = _macroModel.GetWelComePage;
            // Find keys
            imgMacroKeys = _macroModel.GetImageMacroKeys();

            macroKeyModes = _macroModel.GetMacroKeyModes();

            // UI Img Key Board
            macroImgKeyBoard = _macroModel.GetIMenuItem(false, string.Empty, null, true, true, true, string.Empty, "/IXVEVO.Omen.MacrosModule;component/Assets/keyboard-blank.png");

            // Key Items
            macroKeyName = _macroModel.GetIMenuItem(true,
                Resources.Text_Key,
                _macroModel.GetBaseDescStyle(new Thickness(32, 0, 0, 0), Application.Current.Resources["Macro_TextWarmGrey"] as System.Windows.Media.SolidColorBrush, 16, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch));

            // This uses the same style call as the key name header, except the thickness is zero
            // rather than 32 on the left. If the Macro_TextWarmGrey resource is missing or is not
            // a SolidColorBrush, the as cast passes null to GetBaseDescStyle.
            macroKeyAssignment = _macroModel.GetIMenuItem(true,
                Resources.Text_Assignment,
                _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["Macro_TextWarmGrey"] as System.Windows.Media.SolidColorBrush, 16, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch));

            macroMyMacros = _macroModel.GetIMenuItem(true,
                Resources.Text_My_Macros,
                _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["Macro_TextWarmGrey"] as System.Windows.Media.SolidColorBrush, 16, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch));
            // This must be assigned before the item count check below, which hides this mask
            // through the DataGridMask property.
            dataGridMask = _macroModel.GetDataGridMask;

            // Initial the list from real data
            macroItems = _macroModel.GetMacroItems;
            macroKeyAssignments = _macroModel.GetMacroKeyAssignments();
            // This is checked once, here only. With three or more macros (for example, Count 3)
            // the mask is hidden. With null, 0, 1 or 2 items, it keeps whatever visibility the
            // model gave it. Later changes to the collection do not rerun this test.
            if (macroItems != null && macroItems.Count > 2)
            {
                DataGridMask.MenuVisibility = false;
            }

            _delMask = _macroModel.GetDelMask;
            _delMaskMessages = _macroModel.GetDelMaskMessages;
            _delMaskButtons = _macroModel.GetDelMaskButtons;
            // This uses the WhiteColor resource at size 32, centred, unlike the size 16,
            // left-aligned column headers above.
            welComeTopText = _macroModel.GetIMenuItem(false, Resources.Text_Welcome_string1, _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["WhiteColor"] as System.Windows.Media.SolidColorBrush, 32, TextAlignment.Center, VerticalAlignment.Center, HorizontalAlignment.Stretch));
            welcomeContentCollection = _macroModel.GetWelcomeContent;
            welComeGoButton = _macroModel.GetWelComeButton;
            // The Loaded command is taken from the model, so the model decides what happens when
            // the main view loads. MacroMainLoaded has no change notification and is set here,
            // before any binding can read it.
            MacroMainLoaded = _macroModel.GetCmdMacroMainLoad;
            // Created last and held for OnNavigatedTo, which passes this same instance to the
            // sanity check on each navigation.
            SanityCheckVM = new Core.UI.Common.ViewModels.StartupSanityCheckControlViewModel();
        }

        #region Properties

        /// <summary>
        /// Key Name Menu Item
        /// </summary>
        public IMenuItem MacroKeyName
        {
            get { return macroKeyName; }
            set { SetProperty(ref macroKeyName, value); }
        }

        /// <summary>
        /// Key Assignment Menu Item
        /// </summary>
        public IMenuItem MacroKeyAssignment
        {
            get { return macroKeyAssignment; }
            set { SetProperty(ref macroKeyAssignment, value); }
        }

        /// <summary>
        /// My Macros Menu Item
        /// </summary>
        public IMenuItem MacroMyMacros
        {
            get { return macroMyMacros; }
            set { SetProperty(ref macroMyMacros, value); }
        }

        /// <summary>
        /// Like the other properties with setters here, this raises PropertyChanged only when a
        /// different object is assigned. Mutating the held item notifies only if that item raises
        /// its own notifications.
        /// </summary>
        public IMenuItem DataGridMask
        {
            get { return dataGridMask; }
            set { SetProperty(ref dataGridMask, value); }
        }

        public ObservableCollection<MacroKeyAssignment> MacroKeyAssignments
        {
            get { return macroKeyAssignments; }
            set { SetProperty(ref macroKeyAssignments, value); }
        }

        public ObservableCollection<MacroKeyItem> MacroItems
        {
            get { return macroItems; }
            set { SetProperty(ref macroItems, value); }
        }

        public ObservableCollection<IMenuItem> MacroKeyModes
        {
            get => macroKeyModes;
            set => SetProperty(ref macroKeyModes, value);
        }

        public ObservableCollection<IMacroKeyDataContent> ImgMacroKeys
        {
            get => imgMacroKeys;
            set => SetProperty(ref imgMacroKeys, value);
        }

        /// <summary>
        /// UI Img Key Board
        /// </summary>
        public IMenuItem MacroImgKeyBoard
        {
            get { return macroImgKeyBoard; }
            set { SetProperty(ref macroImgKeyBoard, value); }
        }


        /// <summary>
        /// Delete message mask
        /// </summary>
        public IMenuItem DelMask
        {
            get { return _delMask; }
            set { SetProperty(ref _delMask, value); }
        }

        /// <summary>
        /// WelcomePage
        /// </summary>
        public IMenuItem WelcomePage
        {
            get { return _welcomePage; }
            set { SetProperty(ref _welcomePage, value); }
        }

        public ObservableCollection<IMenuItem> DelMaskMessages
        {
            get { return _delMaskMessages; }
            set { SetProperty(ref _delMaskMessages, value); }
        }

        public ObservableCollection<IMenuItem> DelMaskButtons
        {
            get { return _delMaskButtons; }
            set { SetProperty(ref _delMaskButtons, value); }
        }
        /// <summary>
        /// An auto-property without notification, so replacing the command after the view has bound
        /// would not be seen.
        /// </summary>
        public DelegateCommand<RoutedEventArgs> MacroMainLoaded { get; set; }
        #endregion
        /// <summary>
        /// Expression-bodied, so each read builds a new HeaderModule and calls GetIMenuItem again.
        /// Two reads return different objects, and a binding that reads it once keeps the first.
        /// </summary>
        public HeaderModule MacroHeader => new HeaderModule()
        {
            BackgroundImage = _macroModel.BackgroundImage,
            ModuleHeader = _macroModel.GetIMenuItem(false, Resources.Text_Macros, Application.Current.Resources["StyleOCIntelTitle"] as System.Windows.Style),
        };

        public Core.UI.Common.ViewModels.StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        /// <summary>
        /// Built the same way as MacroHeader, differing only in the title text resource.
        /// </summary>
        public HeaderModule WelComeHeader => new HeaderModule()
        {
            BackgroundImage = _macroModel.BackgroundImage,
            ModuleHeader = _macroModel.GetIMenuItem(false, Resources.Text_Welcome_string0, Application.Current.Resources["StyleOCIntelTitle"] as System.Windows.Style),
        };


        public IMenuItem WelComeTopText
        {
            get { return welComeTopText; }
            set { SetProperty(ref welComeTopText, value); }
        }

        public IMenuItem WelComeGoButton
        {
            get { return welComeGoButton; }
            set { SetProperty(ref welComeGoButton, value); }
        }
        public ObservableCollection<WelcomeContentMenuItem> WelcomeContentCollection
        {
            get { return welcomeContentCollection; }
            set { SetProperty(ref welcomeContentCollection, value); }
        }

        /// <summary>
        /// Returning true tells Prism that this existing instance handles any navigation request to
        /// its view. The constructor's model setup is therefore not repeated on revisits, while
        /// OnNavigatedTo runs on each one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Runs the sanity check against SanityCheckVM each time the view becomes active.
        /// OnNavigatedFrom does nothing, so no state is reset on leaving.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Core.UI.Common.Utilities.SanityCheckUtilities.RunSanityCheck(SanityCheckVM);
        }
    }
}
