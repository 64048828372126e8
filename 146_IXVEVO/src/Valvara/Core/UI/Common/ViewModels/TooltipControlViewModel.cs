/*
 * A view-model behind an info tooltip that pairs a button showing the message with a popup holding
 * the same message. The constructor builds both menu items, wires them to lazily created commands,
 * and stores an optional click callback and link. Clicking the button shows the popup, positions
 * it by PopType from the popup's measured size and the observed tooltip image size, and then runs
 * the callback. The close command hides the popup. LinkButtonClick opens the stored address
 * through the shell.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class TooltipControlViewModel : BindableBase
    {
        #region Fields
        private MenuItem _tipButton;
        private PopupMenuItem _infoPopup;
        private DelegateCommand<string> _tooltipCommand;
        private DelegateCommand<string> _tooltipCloseCommand;
        private PopMsgType _popType;
        private string _displayMessage;
        private string _linkAddress;
        private Visibility _linkVisibility;
        private string _linkName;

        /// <summary>
        /// Signature for the callback run after the popup opens.
        /// </summary>
        public delegate void PopBtnClickEvent();

        /// <summary>
        /// Holds the callback passed to the constructor, or stays null when none was given.
        /// </summary>
        private PopBtnClickEvent _popBtnClickHandler;
        #endregion

        #region Properties

        public MenuItem TipButton
        {
            get => _tipButton;
            set => SetProperty(ref _tipButton, value);
        }

        public PopupMenuItem InfoPopup
        {
            get => _infoPopup;
            set => SetProperty(ref _infoPopup, value);
        }

        /// <summary>
        /// Created on first read, which happens in the constructor's TipButton initializer; every
        /// later read returns that same instance.
        /// </summary>
        public DelegateCommand<string> TooltipCommand => _tooltipCommand ?? (_tooltipCommand = new DelegateCommand<string>(OnToolTipBtnClick));

        public DelegateCommand<string> TooltipCloseCommand => _tooltipCloseCommand ?? (_tooltipCloseCommand = new DelegateCommand<string>(OnToolTipCloseBtnClick));

        public PopMsgType PopType
        {
            get => _popType;
            set => SetProperty(ref _popType, value);
        }

        public string DisplayMessage
        {
            get => _displayMessage;
            set => _displayMessage = value;
        }
        #endregion

        public Visibility LinkVisibility
        {
            get => _linkVisibility;
            set => SetProperty(ref _linkVisibility, value);
        }

        public string LinkName
        {
            get => _linkName;
            set => SetProperty(ref _linkName, value);
        }

        #region Constructors
        /// <summary>
        /// displayMessage becomes the button's name and data and the popup's text. An empty
        /// linkName hides the link, and automationId is passed to the button.
        /// </summary>
        public TooltipControlViewModel(string displayMessage, PopMsgType popType = PopMsgType.Normal, PopBtnClickEvent callback = null, string linkName="", string linkAddress="", string automationId = "")
        {
            TipButton = new MenuItem()
            {
                MenuName = displayMessage,
                MenuCommand = TooltipCommand,
                MenuData = displayMessage,
                MenuVisibility = true,
                MenuEnabled = true,
                MenuAutomationId = automationId
            };
            // The popup starts hidden and is shown only by OnToolTipBtnClick. Its command closes
            // it again.
            InfoPopup = new PopupMenuItem()
            {
                MenuName = displayMessage,
                MenuVisibility = false,
                MenuCommand = TooltipCloseCommand,
                MenuData = string.Empty,
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/info.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/info.png",
                MenuImageOpacity = 1.0d,
                MenuImagePressedOpacity = 1.0d,
                MenuEllipseVisibility = true
            };
            PopType = popType;
            if (callback != null)
            {
                _popBtnClickHandler += callback;
            }
            // The backing fields are written directly, so no change notification fires here. The
            // link is then visible only when linkName is non-empty; for example, "" gives
            // Collapsed.
            _linkAddress = linkAddress;
            _linkName = linkName;
            LinkVisibility = string.IsNullOrEmpty(LinkName) ? Visibility.Collapsed : Visibility.Visible;
        }
        /// <summary>
        /// Changes only the popup's text; TipButton keeps the message it was built with.
        /// </summary>
        public void UpdateInfoPop(string displayMessage)
        {
            if(InfoPopup != null)
            {
                InfoPopup.MenuName = displayMessage;
            }
        }
        #endregion

        #region Calculations

        /// <summary>
        /// The image size is read through the TooltipImageSizeObserver type, so every tooltip uses
        /// the same observed values. Example for Up, with a popup 200 wide and 80 high and an image
        /// 20 wide: the vertical offset is -80 and the horizontal offset is -(200-20)/2 = -90,
        /// which centres the popup above the image.
        /// </summary>
        private void CalculateOffsets()
        {
            switch (PopType)
            {
                case PopMsgType.Up:
                    InfoPopup.VerticalOffset = -InfoPopup.PopBlockActualHeight;
                    InfoPopup.HorizontalOffset = -(InfoPopup.PopBlockActualWidth - Common.AttachedProperties.TooltipImageSizeObserver.ObservedWidth) / 2;
                    break;
                // Down places the popup one image height lower, centred horizontally the same way
                // as Up.
                case PopMsgType.Down:
                    InfoPopup.VerticalOffset = Common.AttachedProperties.TooltipImageSizeObserver.ObservedHeight;
                    InfoPopup.HorizontalOffset = -(InfoPopup.PopBlockActualWidth - Common.AttachedProperties.TooltipImageSizeObserver.ObservedWidth) / 2;
                    break;
                // Right and Left centre the popup vertically on the image. Right shifts it by the
                // image width, and Left shifts it back by the popup's own width.
                case PopMsgType.Right:
                    InfoPopup.VerticalOffset = -(InfoPopup.PopBlockActualHeight - Common.AttachedProperties.TooltipImageSizeObserver.ObservedHeight) / 2;
                    InfoPopup.HorizontalOffset = Common.AttachedProperties.TooltipImageSizeObserver.ObservedWidth;
                    break;
                case PopMsgType.Left:
                    InfoPopup.VerticalOffset = -(InfoPopup.PopBlockActualHeight - Common.AttachedProperties.TooltipImageSizeObserver.ObservedHeight) / 2;
                    InfoPopup.HorizontalOffset = -InfoPopup.PopBlockActualWidth;
                    break;
                // RightDown uses a fixed 30 down and no horizontal shift, whatever the sizes are.
                case PopMsgType.RightDown:
                    InfoPopup.VerticalOffset = 30d;
                    InfoPopup.HorizontalOffset = 0d;
                    break;
                // Normal and any other value leave the popup unshifted.
                default:
                    InfoPopup.VerticalOffset = 0d;
                    InfoPopup.HorizontalOffset = 0d;
                    break;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// The offsets are recalculated on every open, so a change in the popup's measured size
        /// since the last open is picked up. The callback runs last, after the popup is visible and
        /// placed.
        /// </summary>
        private void OnToolTipBtnClick(object obj)
        {
            InfoPopup.MenuVisibility = true;
            CalculateOffsets();
            if (_popBtnClickHandler != null)
            {
                _popBtnClickHandler();
            }
        }

        private void OnToolTipCloseBtnClick(object obj)
        {
            InfoPopup.MenuVisibility = false;
        }

        /// <summary>
        /// UseShellExecute lets the operating system open the address with its default handler, for
        /// example a web address in the browser.
        /// </summary>
        public void LinkButtonClick()
        {
            Process.Start(new ProcessStartInfo(_linkAddress) { UseShellExecute = true });
        }

        #endregion
    }
}
