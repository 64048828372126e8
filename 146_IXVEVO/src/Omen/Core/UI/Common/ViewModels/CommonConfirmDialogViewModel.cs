/*
 * Drives a confirm dialog with a header and a row of equally sized buttons, and passes the clicked
 * button's action string to a caller-supplied CallbackCommand. Buttons come either from the
 * caller's list or from a default Cancel/OK pair. In both cases their MenuCommand is replaced by
 * the internal ButtonClickCommand. The header's close command reports Cancel through the same
 * path. Button widths are recomputed from TextBorderMaxWidth at construction and whenever it
 * changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class CommonConfirmDialogViewModel : BindableBase, ICommonDialog
    {
        private ObservableCollection<IMenuItem> _buttonCollection;
        public ObservableCollection<IMenuItem> ButtonCollection
        {
            get => _buttonCollection;
            set => SetProperty(ref _buttonCollection, value);
        }

        private DelegateCommand<string> _buttonClickCommand;

        /// <summary>
        /// Created lazily, so all buttons built by either constructor share one command.
        /// </summary>
        private DelegateCommand<string> ButtonClickCommand =>
            _buttonClickCommand ?? ( _buttonClickCommand = new DelegateCommand<string>(OnButtonClick));

        /// <summary>
        /// While this is null, button clicks and the header close do nothing.
        /// </summary>
        public DelegateCommand<string> CallbackCommand { get; set; }

        private double _textBorderMaxWidth = 400d;

        public double TextBorderMaxWidth
        {
            get => _textBorderMaxWidth;
            set
            {
                // Storing the new width also resizes every button through SetButtonMaxWidth.
                SetProperty(ref _textBorderMaxWidth, value);
                SetButtonMaxWidth(value);
            }
        }

        private IMenuItem _dialogContent;

        public IMenuItem DialogContent
        {
            get
            {
                // On first read this creates a hidden item with an empty name, so bindings never
                // see null.
                if (_dialogContent == null)
                {
                    _dialogContent = new MenuItem { MenuVisibility = false, MenuName = string.Empty };
                }
                return _dialogContent;
            }
            set => SetProperty(ref _dialogContent, value);
        }

        public IMenuItem HeaderItem { get; set; }

        private bool _cancelButtonVisibility = true;

        /// <summary>
        /// Treats the first button as Cancel, which matches the parameterless constructor; with a
        /// caller-supplied list, the list order decides which button this is. ButtonCollection must
        /// already be set when this setter runs.
        /// </summary>
        public virtual bool CancelButtonVisibility
        {
            get => _cancelButtonVisibility;
            set
            {
                SetProperty(ref _cancelButtonVisibility, value);
                if (ButtonCollection.Count > 0) ButtonCollection[0].MenuVisibility = value;
            }
        }


        #region Constructors and destructor
        /// <summary>
        /// Each supplied item's existing MenuCommand is overwritten, so its clicks always reach
        /// CallbackCommand. A null list throws in the foreach.
        /// </summary>
        public CommonConfirmDialogViewModel(List<IMenuItem> buttons)
        {
            HeaderItem = new CommonConfirmDialogHeaderViewModel
            {
                HeaderBackgroundType = HeaderBackgroundTypes.Alert,
                MenuName = Resources.Text_Alert_Uppercase,
                MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Alert.png",
                MenuChecked = true,
                MenuCommand = new DelegateCommand<string>(OnCloseButtonClick)
            };

            ButtonCollection = new ObservableCollection<IMenuItem>();
            foreach (var button in buttons)
            {
                button.MenuCommand = ButtonClickCommand;
                ButtonCollection.Add(button);
            }
            SetButtonMaxWidth(TextBorderMaxWidth);
        }

        /// <summary>
        /// Closing through the header is reported exactly like pressing a Cancel button.
        /// </summary>
        private void OnCloseButtonClick(string obj)
        {
            OnButtonClick(CommonButtonAction.Cancel.ToString());
        }

        public CommonConfirmDialogViewModel()
        {
            HeaderItem = new CommonConfirmDialogHeaderViewModel
            {
                HeaderBackgroundType = HeaderBackgroundTypes.Alert,
                MenuName = Resources.Text_Alert_Uppercase,
                MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Alert.png",
                MenuChecked = true,
                MenuCommand = new DelegateCommand<string>(OnCloseButtonClick)
            };

            ButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_Cancel_UpperCase,
                    MenuData = CommonButtonAction.Cancel.ToString(),
                    MenuStyle = System.Windows.Application.Current?.Resources["StyleBIOSButton"] as System.Windows.Style,
                    MenuCommand = ButtonClickCommand,
                    MenuVisibility = true,
                },
                new MenuItem
                {
                    MenuName = Resources.Text_OK,
                    MenuData = CommonButtonAction.OK.ToString(),
                    MenuStyle = System.Windows.Application.Current?.Resources["StyleBIOSOCApplyButton"] as System.Windows.Style,
                    MenuCommand = ButtonClickCommand,
                    MenuVisibility = true,
                }
            };
            SetButtonMaxWidth(TextBorderMaxWidth);
        }

        #endregion

        /// <summary>
        /// With the default width 400 and two buttons: 400 - 48 - 16 = 336, so each button gets
        /// 168. With one button: 400 - 48 - 8 = 344, and it gets a third of that, about 114.7. With
        /// no buttons the division gives infinity, but the loop has nothing to set.
        /// </summary>
        private void SetButtonMaxWidth(double totalWidth)
        {
            if (ButtonCollection == null) return;

            int buttonCount = ButtonCollection.Count;

            // leave 4px space between buttons
            int totalStretchWidth = buttonCount * 8;
            double totalButtonsWidth = totalWidth - 48 - totalStretchWidth; // 48 = dialogContentMargin * 2
            double buttonWidth = totalButtonsWidth / buttonCount;

            if (buttonCount == 1)
            {
                ButtonCollection.First().MenuWidth = totalButtonsWidth / 3;
                return;
            }

            foreach (var button in ButtonCollection)
            {
                button.MenuWidth = buttonWidth;
            }
        }

        private void OnButtonClick(string obj)
        {
            if (CallbackCommand != null) CallbackCommand.Execute(obj);
        }
    }
}
