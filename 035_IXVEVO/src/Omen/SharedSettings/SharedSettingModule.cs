/*
 * Prism module that registers two named dialogs and the registry implementation. It then starts
 * file logging on a thread-pool task that OnInitialized does not await. The module therefore
 * finishes initializing before tracing has started. Logging writes to a fixed subfolder of the
 * user's local application data folder and opens with a banner holding this assembly's version.
 * The instance flag lets only the first OnInitialized call on an instance start tracing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.SharedSettings.Utilities;
using IXVEVO.Omen.SharedSettings.Utilities.Logger;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.SharedSettings
{
    public class SharedSettingModule : IModule
    {
        private bool _initializedLogging = false;

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Dialogs are opened by name: "SettingsDialog" by the feature modules, "MessageBox" by
            // PlatformLinkingViewModel.
            containerRegistry.RegisterDialog<SettingsDialog, SettingsDialogViewModel>();
            containerRegistry.RegisterDialog<Views.MessageBox, ViewModels.MessageBoxViewModel>();
            // The settings pages' view models (MyGamesSettings, NotificationSettings) take the registry.
            containerRegistry.Register<Registry.IOmenRegistry, Registry.OmenRegistry>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            Task.Run(async () =>
            {
                // Checked and set inside the background task, so the flag guards repeated
                // initialization of this module instance only.
                if (!_initializedLogging)
                {
                    _initializedLogging = true;
                    await RunInitializeLogging();
                }
            });
        }

        private static Task RunInitializeLogging()
        {
            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Path.Combine puts the log folder directly under the per-user local application data
            // path, for example C:\Users\name\AppData\Local\ followed by the folder name.
            var logDirectoryPath = Path.Combine(basePath, "HPOMEN");

            return InitializeLoggingAsync(logDirectoryPath);
        }

        private static Task InitializeLoggingAsync(string logDirectoryPath)
        {
            // WhenAll over one task completes exactly when that task does. Faults are carried in
            // the returned task, which OnInitialized's outer task awaits.
            return Task.WhenAll(Task.Run(() =>
            {
                SharedLogConfig.Instance.StartTracing(SharedTrace.Log, Path.Combine(logDirectoryPath, "HPSHAREDSETTINGS_.log"), 30d, false, false, 10000000, 14);
                // Reads the version of the assembly running this code, the shared settings
                // library, not the host executable.
                var sharedSettingsAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                Log.Info("****************************************************************************");
                Log.Info("*** Shared Settings Assembly version: " + sharedSettingsAssemblyVersion);
                Log.Info("Shared Settings Log Started");
            }));
        }
    }
}
