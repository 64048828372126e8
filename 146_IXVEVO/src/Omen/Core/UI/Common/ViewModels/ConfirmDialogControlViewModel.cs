/*
 * Holds the bindable state of a confirm dialog with up to three buttons: visibility, size,
 * padding, title, content, icon, button captions and their commands. Nothing here reacts to a
 * change. Each property only stores its value and raises a change notification through
 * SetProperty. The commands are plain settable properties, so a subclass or caller must assign
 * them before clicks do anything. The three Layout flags are independent, and nothing here stops
 * more than one from being set.
 */
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ConfirmDialogControlViewModel : BindableBase
    {
        #region Fields and properties

        /// <summary>
        /// Starts false, so the dialog is hidden until a caller sets it.
        /// </summary>
        private bool _isShowConfirmDialog;

        public bool IsShowConfirmDialog
        {
            get => _isShowConfirmDialog;
            set => SetProperty(ref _isShowConfirmDialog, value);
        }

        /// <summary>
        /// Default width; ConfirmDialogViewModelV2 overrides it with 420.
        /// </summary>
        private double _confirmDialogWidth = 400;
        public double ConfirmDialogWidth
        {
            get => _confirmDialogWidth;
            set => SetProperty(ref _confirmDialogWidth, value);
        }

        /// <summary>
        /// Default horizontal padding of 8 on each side; ConfirmDialogViewModelV2 clears it to
        /// zero.
        /// </summary>
        private Thickness _buttonPadding = new Thickness(8, 0, 8, 0);

        public Thickness ButtonPadding
        {
            get => _buttonPadding;
            set => SetProperty(ref _buttonPadding, value);
        }

        /// <summary>
        /// All four commands start null and are never created in this class.
        /// </summary>
        private DelegateCommand<object> _closeButtonClickCommand;
        public DelegateCommand<object> CloseButtonClickCommand
        {
            get => _closeButtonClickCommand;
            set => SetProperty(ref _closeButtonClickCommand, value);
        }

        private DelegateCommand<object> _leftButtonClickCommand;
        public DelegateCommand<object> LeftButtonClickCommand
        {
            get => _leftButtonClickCommand;
            set => SetProperty(ref _leftButtonClickCommand, value);
        }

        private DelegateCommand<object> _centerButtonClickCommand;
        public DelegateCommand<object> CenterButtonClickCommand
        {
            get => _centerButtonClickCommand;
            set => SetProperty(ref _centerButtonClickCommand, value);
        }

        private DelegateCommand<object> _rightButtonClickCommand;
        public DelegateCommand<object> RightButtonClickCommand
        {
            get => _rightButtonClickCommand;
            set => SetProperty(ref _rightButtonClickCommand, value);
        }

        /// <summary>
        /// The text fields start as empty strings rather than null.
        /// </summary>
        private string _titleText = string.Empty;
        public string TitleText
        {
            get => _titleText;
            set => SetProperty(ref _titleText, value);
        }

        private string _contentText = string.Empty;
        public string ContentText
        {
            get => _contentText;
            set => SetProperty(ref _contentText, value);
        }

        /// <summary>
        /// The warning image is the default icon; subclasses can replace it.
        /// </summary>
        private string _iconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_warning_black.png";
        public string IconImgPath
        {
            get => _iconImgPath;
            set => SetProperty(ref _iconImgPath, value);
        }

        private string _leftButtonText = string.Empty;
        public string LeftButtonText
        {
            get => _leftButtonText;
            set => SetProperty(ref _leftButtonText, value);
        }

        private string _centerButtonText = string.Empty;
        public string CenterButtonText
        {
            get => _centerButtonText;
            set => SetProperty(ref _centerButtonText, value);
        }

        private string _rightButtonText = string.Empty;
        public string RightButtonText
        {
            get => _rightButtonText;
            set => SetProperty(ref _rightButtonText, value);
        }

        /// <summary>
        /// The close button is shown unless a subclass or caller hides it.
        /// </summary>
        private bool _isShowCloseButton = true;
        public bool IsShowCloseButton
        {
            get => _isShowCloseButton;
            set => SetProperty(ref _isShowCloseButton, value);
        }

        /// <summary>
        /// All layout flags start false; a caller sets the one that matches the number of button
        /// captions it fills.
        /// </summary>
        private bool _layout3Button;
        public bool Layout3Button
        {
            get => _layout3Button;
            set => SetProperty(ref _layout3Button, value);
        }

        private bool _layout2Button;
        public bool Layout2Button
        {
            get => _layout2Button;
            set => SetProperty(ref _layout2Button, value);
        }

        private bool _layout1Button;
        public bool Layout1Button
        {
            get => _layout1Button;
            set => SetProperty(ref _layout1Button, value);
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so the content area can bind before any
        /// items exist.
        /// </summary>
        private ObservableCollection<MenuItem> _confirmDialogContentCollection = new ObservableCollection<MenuItem>();
        public ObservableCollection<MenuItem> ConfirmDialogContentCollection
        {
            get => _confirmDialogContentCollection;
            set => SetProperty(ref _confirmDialogContentCollection, value);
        }

        #endregion
    }
}
