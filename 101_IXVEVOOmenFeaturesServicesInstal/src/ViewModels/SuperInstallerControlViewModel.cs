/*
 * Backs the super-installer view with two buttons, close and update now, built once in the
 * constructor. Close shuts the main window. Update now disables its own button and hides the main
 * window. It then shows a modal DownloadWindow and closes the main window once that dialog
 * returns. Because the window field stays set, later update clicks do nothing beyond the button
 * lookup.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Models;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Views;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.ViewModels
{
    public class SuperInstallerControlViewModel : BindableBase
    {
        private ISuperInstallerControlModel _superInstallerControlModel;

        public SuperInstallerControlViewModel(ISuperInstallerControlModel superInstallerControlModel)
        {
            _superInstallerControlModel = superInstallerControlModel;
            // Building the buttons reads CloseAppCommand and UpdateNowCommand, which creates both
            // commands lazily here.
            CommonButtonCollection = GetCommonButtonCollection();
            SuperInstallerVisibility = Visibility.Visible;
            IsDone = false;
        }

        private bool _isDone;
        public bool IsDone
        {
            get { return _isDone; }
            set { SetProperty(ref _isDone, value); }
        }


        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set { SetProperty(ref _commonButtonCollection, value); }
        }
        DelegateCommand<string> _closeAppCommand;
        /// <summary>
        /// The command is created on first read and reused afterwards, so every button bound to it
        /// shares one instance.
        /// </summary>
        public DelegateCommand<string> CloseAppCommand => _closeAppCommand ?? (_closeAppCommand = new DelegateCommand<string>(OnCloseAppClick));

        DelegateCommand<string> _updateNowCommand;
        public DelegateCommand<string> UpdateNowCommand => _updateNowCommand ?? (_updateNowCommand = new DelegateCommand<string>(OnUpdateNowClick));


        /// <summary>
        /// The constructor overrides this Collapsed default with Visible.
        /// </summary>
        private Visibility _superInstallerVisibility = Visibility.Collapsed;
        public Visibility SuperInstallerVisibility
        {
            get { return _superInstallerVisibility; }
            set { SetProperty(ref _superInstallerVisibility, value); }
        }

        private void OnCloseAppClick(string obj)
        {
            Application.Current.MainWindow.Close();
        }

        DownloadWindow downloadWindow;
        private void OnUpdateNowClick(string obj)
        {
            // The button is found by its display text, the same resource string used in
            // GetCommonButtonCollection; if no item matches, nothing is disabled.
            foreach (var item in CommonButtonCollection)
            {
                if (item.MenuName == Properties.Resources.Text_UpdateNow)
                {
                    item.MenuEnabled = false;
                    break;
                }
            }

            // Returning here ignores repeated clicks once a download window has been created.
            if (downloadWindow != null)
                return;

            downloadWindow = new DownloadWindow();
            Application.Current.MainWindow.Visibility = Visibility.Hidden;
            // ShowDialog blocks until the download window closes, for example when its view model
            // raises OnRequestClose; only after that does the main window close.
            downloadWindow.ShowDialog();
            Application.Current.MainWindow.Close();
        }

        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            ObservableCollection<IMenuItem> menuItemCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // The "as Style" cast yields null if the resource entry is missing or is not a
                    // Style.
                    MenuName = Properties.Resources.Text_CloseApp,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = CloseAppCommand,
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem
                {
                    MenuName = Properties.Resources.Text_UpdateNow,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = UpdateNowCommand,
                    MenuVisibility = true,
                    MenuEnabled = true
                }
            };
            return menuItemCollection;
        }
    }
}
