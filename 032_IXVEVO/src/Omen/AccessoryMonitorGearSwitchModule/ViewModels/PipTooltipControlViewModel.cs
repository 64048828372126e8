using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    /// <summary>
    /// Represents a ViewModel for a tooltip control that allows binding and command execution for displaying and closing a tooltip.
    /// </summary>
    /// <remarks>
    /// This ViewModel is designed for use in Components that need a Picture in Picture tooltip control.
    /// </remarks>
    /// <threadsafety>
    /// Instance members are not guaranteed to be thread safe.
    /// </threadsafety>
    public class PipTooltipControlViewModel : BindableBase
    {
        #region Private Fields
        private MenuItem _tipButton;
        private PopupMenuItem _infoPopup;
        private DelegateCommand<string> _tooltipCommand;
        private DelegateCommand<string> _tooltipCloseCommand;
        private string _displayMessage;
        #endregion
        #region Public Event
        public delegate void PopBtnClickEvent();
        #endregion
        #region Private Event
        private PopBtnClickEvent _popBtnClickHandler;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the display menu item of the tooltip.
        /// </summary>
        /// <value>
        /// The display menu item.
        /// </value>
        public MenuItem TipButton
        {
            get
            {
                return _tipButton;
            }
            set
            {
                SetProperty(ref _tipButton, value);
            }
        }
        /// <summary>
        /// Gets or sets the popup menu item of the tooltip.
        /// </summary>
        /// <value>
        /// The popup menu item.
        /// </value>
        public PopupMenuItem InfoPopup
        {
            get
            {
                return _infoPopup;
            }
            set
            {
                SetProperty(ref _infoPopup, value);
            }
        }

        public DelegateCommand<String> TooltipCommand
        {
            // Created lazily once and cached, so the constructor's TipButton and later bindings
            // share the same command instance.
            get { return _tooltipCommand ?? (_tooltipCommand = new DelegateCommand<String>(OnToolTipBtnClick)); }
        }

        public DelegateCommand<String> TooltipCloseCommand
        {
            // Created once on first access; InfoPopup holds this instance as its close command.
            get { return _tooltipCloseCommand ?? (_tooltipCloseCommand = new DelegateCommand<String>(OnToolTipCloseBtnClick)); }
        }

        public String DisplayMessage
        {
            get
            {
                return _displayMessage;
            }
            set
            {
                // Assigned without SetProperty, so no change notification is raised and bound
                // views do not refresh when this changes.
                _displayMessage = value;
            }
        }    

        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PipTooltipControlViewModel"/> class.
        /// </summary>
        public PipTooltipControlViewModel()
        {
            TipButton = new MenuItem
            {
                MenuName = "",
                MenuCommand = TooltipCommand,
                MenuData = "",
                MenuVisibility = true,
                MenuEnabled = true,
                MenuAutomationId = "",
            };

            // The popup starts hidden; it is shown only by the tip button command and hidden by
            // its own close command.
            InfoPopup = new PopupMenuItem
            {
                MenuName = "",
                MenuVisibility = false,
                MenuCommand = TooltipCloseCommand,
                MenuData = string.Empty,
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/info.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/info.png",
                MenuImageOpacity = 1.0,
                MenuImagePressedOpacity = 1.0,
                MenuEllipseVisibility = true,
                FontSize = 12,
            };
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Handles the Tool Tip button menu click event.
        /// </summary>
        private void OnToolTipBtnClick(object obj)
        {
            // Visibility is set on the existing popup item rather than replacing InfoPopup, so any
            // refresh depends on the item's own notifications.
            this._infoPopup.MenuVisibility = true;
            // No handler is assigned in this class, so the callback runs only if
            // _popBtnClickHandler has been set elsewhere; null skips it.
            if (_popBtnClickHandler != null)
            {
                _popBtnClickHandler();
            }
        }

        /// <summary>
        /// Handles the Tool Tip close button menu click event.
        /// </summary>
        private void OnToolTipCloseBtnClick(object obj)
        {
            // Only hides the popup; the handler is not invoked on close.
            this._infoPopup.MenuVisibility = false;
        }
        #endregion
    }
}
