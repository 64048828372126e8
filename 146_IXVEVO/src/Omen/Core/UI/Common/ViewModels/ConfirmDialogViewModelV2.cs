/*
 * Configures the confirm dialog for a single button: one caption, a red alert icon, a width of
 * 420, no close button and one content entry that may carry a link. The button and the close
 * action both run ButtonClickCommand, which passes its command parameter to the optional
 * asynchronous callback.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ConfirmDialogViewModelV2 : ConfirmDialogControlViewModel
    {
        #region Delegate

        public delegate Task ButtonClickEvent(object obj);

        #endregion

        #region Fields and properties

        private DelegateCommand<object> _buttonClickCommand;

        public DelegateCommand<object> ButtonClickCommand =>
            _buttonClickCommand ?? (_buttonClickCommand = new DelegateCommand<object>(OnButtonClick));

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// The content text goes into MenuData of a single MenuItem, and the optional link text and
        /// its command go into MenuName and MenuCommand. With a null callback, clicks have no
        /// effect.
        /// </summary>
        public ConfirmDialogViewModelV2(string title, string content, string button, ButtonClickEvent callback = null, string link = null, DelegateCommand<string> menuCommand = null)
        {
            TitleText = title;
            ConfirmDialogWidth = 420;
            ButtonPadding = new Thickness(0, 0, 0, 0);
            IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png";
            LeftButtonText = button;
            LeftButtonClickCommand = ButtonClickCommand;
            // Close uses the same handler as the button, so a close is reported like a button
            // press, even though the close button is hidden below.
            CloseButtonClickCommand = ButtonClickCommand;

            Layout1Button = true;
            IsShowCloseButton = false;

            var contentCollection = new ObservableCollection<MenuItem>();

            var contentItem = new MenuItem
            {
                MenuData = content,
                MenuStyle = Application.Current?.Resources["ConfirmDialogContentTextBlockStyle"] as Style,
                MenuName = link,
                MenuCommand = menuCommand
            };
            contentCollection.Add(contentItem);
            ConfirmDialogContentCollection = contentCollection;

            if (callback != null) _buttonClickHandler += callback;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Task is not awaited; exceptions raised after the callback's first await stay in the
        /// Task.
        /// </summary>
        private void OnButtonClick(object obj)
        {
            if (_buttonClickHandler != null) _buttonClickHandler(obj);
        }

        #endregion

        #region Fields and properties

        /// <summary>
        /// Protected so that subclasses can add or replace handlers after construction.
        /// </summary>
        protected ButtonClickEvent _buttonClickHandler;

        #endregion
    }
}
