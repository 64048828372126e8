/*
 * Backs a warning panel that has one message and one action button. SetOSDOpenWarningType sets the
 * button label and stores the warning type name in the button's MenuData. The button's command
 * takes a string and passes it to the callback given to the constructor. Visibility is held in
 * OSDOpenWarningVisible and is set from outside.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Threading.Tasks;


namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class OSDOpenWarningControlViewModel : BindableBase
    {
        private string _contentString = string.Empty;
        private IMenuItem _actionButton;
        private bool _osdOpenWarningVisible;

        public string ContentString
        {
            get { return _contentString; }
            set { SetProperty(ref _contentString, value); }
        }

        public IMenuItem ActionButton
        {
            get { return _actionButton; }
            set { SetProperty(ref _actionButton, value); }
        }

        public bool OSDOpenWarningVisible
        {
            get { return _osdOpenWarningVisible; }
            set { SetProperty(ref _osdOpenWarningVisible, value); }
        }

        private DelegateCommand<string> _buttonClickCommand;
        public DelegateCommand<string> ButtonClickCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards, so the constructor's MenuItem and any binding share one command.
                return _buttonClickCommand ?? (_buttonClickCommand = new DelegateCommand<string>(OnButtonClick));
            }
        }

        /// <summary>
        /// The callback is optional. Without it, a click runs OnButtonClick and nothing else
        /// happens, because the handler stays null.
        /// </summary>
        public OSDOpenWarningControlViewModel(OSDOpenWarningControlViewModel.ButtonClickEvent callback = null)
        {
            // The button starts with MenuData "Ingore" and no MenuName, so it has no label until
            // SetOSDOpenWarningType is called.
            ActionButton = new MenuItem()
            {
                MenuCommand = ButtonClickCommand,
                MenuData = OSDOpenWarningType.Ingore.ToString(),
                MenuVisibility = true,
                MenuEnabled = true
            };

            if (callback != null)
            {
                _buttonClickHandler += callback;
            }
        }

        public void SetOSDOpenWarningType(Model.DataStructure.AccessoryMonitor.Enums.OSDOpenWarningType type)
        {
            // Both branches set the same message text. Only the button label differs: OK for
            // Ingore and Retry for any other type.
            if (type == OSDOpenWarningType.Ingore)
            {
                ContentString = Properties.Resources.Text_Display_Common_Warning_Message;
                ActionButton.MenuName = Properties.Resources.Text_OK;
            }
            else
            {
                ContentString = Properties.Resources.Text_Display_Common_Warning_Message;
                ActionButton.MenuName = Properties.Resources.Text_Retry_Capital;
            }

            // The type is recorded by its enum name, for example "Ingore", so the same string the
            // command's string parameter carries can be compared against the enum names.
            ActionButton.MenuData = type.ToString();
        }

        private void OnButtonClick(string obj)
        {
            // The Task returned by the handler is not awaited, so OnButtonClick returns before any
            // asynchronous work in the callback finishes.
            _buttonClickHandler?.Invoke(obj);
        }

        public delegate Task ButtonClickEvent(object obj);
        /// <summary>
        /// The field is protected so derived view models can add to the handler chain or replace
        /// it.
        /// </summary>
        protected ButtonClickEvent _buttonClickHandler;
    }
}
