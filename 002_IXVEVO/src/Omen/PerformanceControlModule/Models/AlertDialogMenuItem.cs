/*
 * Models an alert-style dialog shown as a menu item. Assigning DialogType fills in DialogTitle and
 * DialogIcon from a fixed table, and these notify bound views through SetProperty. The button
 * text, cancel button and checkbox flags are independent bindable settings. MenuHeight and
 * MenuButtonWidth are worked out from the inherited MenuWidth each time they are read.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.PerformanceControlModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    public class AlertDialogMenuItem : MenuItem
    {
        /// <summary>
        /// The initializer sets only this field and skips the setter, so DialogTitle and DialogIcon
        /// stay null until DialogType is assigned.
        /// </summary>
        private DialogType _dialogType = DialogType.Alert;

        #region DialogType

        public DialogType DialogType
        {
            get=>_dialogType;
            set
            {
                // Alert and Warning use the same red icon and differ only in title text. Any value
                // outside the four cases clears both the title and the icon.
                switch (value)
                {
                    case DialogType.Alert:
                        DialogTitle = Resources.Text_Alert_Uppercase;
                        DialogIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png";
                        break;
                    case DialogType.Warning:
                        DialogTitle = Resources.Text_Warning_Capital;
                        DialogIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png";
                        break;
                    case DialogType.Reminder:
                        DialogTitle = Resources.Reminder;
                        DialogIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_Reminder.png";
                        break;
                    case DialogType.Info:
                        DialogTitle = Resources.Text_INFO;
                        DialogIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_info_blue.png";
                        break;
                    default:
                        DialogTitle = null;
                        DialogIcon = null;
                        break;
                }

                // This field is written directly rather than through SetProperty, so DialogType
                // raises no change notification of its own. Only the title and icon notify.
                _dialogType = value;
            }
        }

        #endregion

        #region MainButtonContent

        /// <summary>
        /// The main button reads OK unless a caller replaces the text.
        /// </summary>
        private string _mainButtonContent = Resources.Text_OK;

        public string MainButtonContent
        {
            get => _mainButtonContent;
            set => SetProperty(ref _mainButtonContent, value);
        }

        #endregion

        #region HasDontShowAgainCheckbox

        private bool _hasDontShowAgainCheckbox;

        public bool HasDontShowAgainCheckbox
        {
            get => _hasDontShowAgainCheckbox;
            set => SetProperty(ref _hasDontShowAgainCheckbox, value);
        }

        #endregion

        #region HasCancelButton

        private bool _hasCancelButton;

        public bool HasCancelButton
        {
            get => _hasCancelButton;
            set => SetProperty(ref _hasCancelButton, value);
        }

        #endregion

        #region DialogIcon

        private string _dialogIcon;

        public string DialogIcon
        {
            get => _dialogIcon;
            set => SetProperty(ref _dialogIcon, value);
        }

        #endregion

        #region DialogTitle

        private string _dialogTitle;

        public string DialogTitle
        {
            get => _dialogTitle;
            set => SetProperty(ref _dialogTitle, value);
        }

        #endregion

        #region MenuHeight

        public double MenuHeight
        {
            get
            {
                // Dynamic height
                switch (MenuWidth)
                {
                    // Each listed width maps to a height of about 0.7 times the width. For
                    // example, 400 gives 280, and 343 gives 240 after rounding down from 240.1.
                    // Any other width falls through to NaN.
                    case 200: return 140;
                    case 343: return 240;
                    case 400: return 280;
                    case 500: return 350;
                    case 600: return 420;
                    case 700: return 490;
                    case 800: return 560;
                    case 900: return 630;
                    case 1000: return 700;
                }

                return double.NaN;
            }
        }

        #endregion

        #region MenuButtonWidth

        public double MenuButtonWidth
        {
            get
            {
                // (MenuWidth - Left Padding - Right Padding - Middle Gap) / 2
                return (MenuWidth - 24 - 24 - 8) / 2;
            }
        }

        #endregion
    }
}
