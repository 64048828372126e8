/*
 * Downloads an encrypted settings file over FTP, decrypts it, then downloads and launches the
 * installer that the settings name, closing the window on success. The constructor starts the
 * sequence at once. Each step's outcome arrives through a progress callback: a Progress of -1 ends
 * the attempt, and 100 moves on to the next step. DownloadVisibility is both the progress display
 * state and the guard against overlapping runs. The Retry button restarts the whole two-stage
 * sequence.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.IO;
using System.Windows;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Diagnostics;
using System;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Properties;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.ViewModels
{
    public class DownloadWindowViewModel : BindableBase
    {
        private ISuperInstallerControlModel _superInstallerControlModel;
        /// <summary>
        /// Decrypted settings from the first download; reset to null at the start of every attempt
        /// and read by both later stages.
        /// </summary>
        private SoftpaqSetting setting;

        /// <summary>
        /// Each read builds the HpOmen folder under the user's temp path and creates it if it is
        /// absent, so every access may touch the file system.
        /// </summary>
        private string SuperInstallerDownloadFolderPath
        {
            get
            {
                string channelTempInstallerFolderName = "HpOmen";
                // where the download folder temporarily is 
                string targetFolder = channelTempInstallerFolderName;
                targetFolder = Path.Combine(Path.GetTempPath(), targetFolder);
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }

                return targetFolder;
            }
        }

        public DownloadWindowViewModel(ISuperInstallerControlModel superInstallerControlModel)
        {
            _superInstallerControlModel = superInstallerControlModel;
            CommonButtonCollection = GetCommonButtonCollection();
            StartDownload();
        }

        private void StartDownload()
        {
            try
            {
                // Visible means an attempt is running, so a Retry click during a download is
                // ignored; only failure paths set it back to Collapsed.
                if (DownloadVisibility == Visibility.Visible)
                    return;

                // Clears the previous attempt's settings, progress and time text so a retry starts
                // from a blank display.
                setting = null;
                DownloadProgress = 0;
                RemainSeconds = string.Empty;
                DownloadVisibility = Visibility.Visible;

                string downloadFile = Path.Combine(SoftpaqSetting.OmenPath, "SuperInstallerSettingEnc.json");
                string targetDownloadFile = Path.Combine(SuperInstallerDownloadFolderPath, "SuperInstallerSettingEnc.json");
                var request = new FtpRequestBuilder(downloadFile, targetDownloadFile);
                // A false return means the request was not sent, and the body below hides the
                // progress so Retry can run again.
                if (!FtpRequestHelper.SendDownloadRequest(request, (obj) =>
                {
                    // A Progress of -1 signals a failed settings download; collapsing the display
                    // reopens the guard for Retry.
                    if (obj.Progress == -1)
                    {
                        DownloadVisibility = Visibility.Collapsed;
                        return;
                    }

                    // The settings file only drives the chain and not the progress bar; once
                    // complete it is decrypted and the installer download begins.
                    if(obj.Progress == 100)
                    {
                        setting = SoftpaqSetting.Decrypt(request.FilePath);
                        StartDownloadSoftpaq();
                    }
                }))
                {
                    DownloadVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                this.LogError("DownloadWindowViewModel (StartDownload) : " + ex.Message);
            }
        }

        private void StartDownloadSoftpaq()
        {
            try
            {
                // A null setting means decryption gave no result, so the attempt ends here and the
                // guard is released.
                if(setting == null)
                {
                    DownloadVisibility = Visibility.Collapsed;
                    return;
                }

                // The source path comes from the decrypted settings, and the file is saved in the
                // same temp folder under the setting's file name.
                var request = new FtpRequestBuilder(setting.FileFullPath, Path.Combine(SuperInstallerDownloadFolderPath, setting.FileName));

                if (!FtpRequestHelper.SendDownloadRequest(request, OnFtpDownloadProcessing))
                {
                    DownloadVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                this.LogError("DownloadWindowViewModel (StartDownloadSoftpaq) : " + ex.Message);
            }
        }

        /// <summary>
        /// Progress callback for the installer download; unlike the settings stage, it updates the
        /// bar and the remaining-time text.
        /// </summary>
        private void OnFtpDownloadProcessing(FtpResponseObject obj)
        {
            if (obj.Progress == -1)
            {
                DownloadVisibility = Visibility.Collapsed;
                return;
            }

            DownloadProgress = obj.Progress;
            // At 60 seconds or more the value is divided by 60 and paired with the minutes text;
            // for example, 45 is shown as 45 with the seconds text.
            RemainSeconds = obj.RemainingSeconds >= 60 ? $"{obj.RemainingSeconds / 60} {Resources.Text_MinutesRemaining}" : $"{obj.RemainingSeconds} {Resources.Text_SecondsRemaining}";

            if (DownloadProgress == 100)
            {
                try
                {
                    // Shell execution lets the operating system open the downloaded file by its
                    // type. A launch failure is only logged, and the window still closes.
                    Process.Start(new ProcessStartInfo()
                    {
                        UseShellExecute = true,
                        FileName = Path.Combine(SuperInstallerDownloadFolderPath, setting.FileName)
                    });
                }
                catch (Exception ex)
                {
                    this.LogError("DownloadWindowViewModel : " + ex.Message);
                }
                CloseWindow();
            }
        }

        private void CloseWindow()
        {
            // Raising the event is the only way the view model asks to be closed; with no
            // subscriber nothing happens.
            OnRequestClose?.Invoke(this, new System.EventArgs());
        }

        public event System.EventHandler OnRequestClose;

        /// <summary>
        /// Starting as Collapsed lets the constructor's first StartDownload pass the guard.
        /// </summary>
        private Visibility _downloadVisibility = Visibility.Collapsed;
        public Visibility DownloadVisibility
        {
            get { return _downloadVisibility; }
            set { SetProperty(ref _downloadVisibility, value); }
        }


        private int _downloadProgress;
        public int DownloadProgress
        {
            get { return _downloadProgress; }
            set { SetProperty(ref _downloadProgress, value); }
        }

        private string _remainSeconds;
        public string RemainSeconds
        {
            get { return _remainSeconds; }
            set { SetProperty(ref _remainSeconds, value); }
        }

        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set { SetProperty(ref _commonButtonCollection, value); }
        }

        DelegateCommand<string> _closeAppCommand;
        /// <summary>
        /// Created once on first read, so the button list and any bindings share the same command
        /// instance.
        /// </summary>
        public DelegateCommand<string> CloseAppCommand => _closeAppCommand ?? (_closeAppCommand = new DelegateCommand<string>(OnCloseAppClick));

        DelegateCommand<string> _retryCommand;
        public DelegateCommand<string> RetryCommand => _retryCommand ?? (_retryCommand = new DelegateCommand<string>(OnRetryClick));

        private void OnCloseAppClick(string obj)
        {
            OnRequestClose?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// Repeats both stages, including a fresh download of the settings file.
        /// </summary>
        private void OnRetryClick(string obj)
        {
            StartDownload();
        }

        /// <summary>
        /// Builds two buttons, Close then Retry, styled from application-level resources and bound
        /// to the two commands.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            ObservableCollection<IMenuItem> menuItemCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_Close,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = CloseAppCommand,
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Retry,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = RetryCommand,
                    MenuVisibility = true,
                    MenuEnabled = true
                }
            };
            return menuItemCollection;
        }
    }
}
