/*
 * Prism module that shows the super-installer view in "EntireRegion" only when this machine's
 * system ID is in an embedded JSON list and the machine needs the installer. A flag file drives
 * the decision. Once the file exists, the view is not shown, and its content only decides whether
 * a one-time "finish" analytics event is sent. Without the flag, the legacy uninstall registry key
 * and then two service statuses decide. When neither check enables the view, the flag is written
 * so later starts skip these checks. RegisterTypes supplies the model singleton that
 * SuperInstallerControlViewModel takes in its constructor.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using System;
using System.IO;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Collections.Generic;
using System.Reflection;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Models;
using IXVEVO.Omen.Features.Services.Install.Installer.Module.Views;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module
{
    public class SuperInstallerModule : IModule
    {
        /// <summary>
        /// The existence of this file marks the machine as not needing the super installer.
        /// </summary>
        const string FlagFileFullPath = @"c:\system.sav\flags\OCCSuperinstaller.flg";
        /// <summary>
        /// The marker text is written into the flag file once the analytics event has been handled.
        /// </summary>
        const string GASentFlag = @"GA Sent";

        /// <summary>
        /// This is the uninstall entry of the legacy app, read through the 64-bit registry view.
        /// </summary>
        const string LegacyOMENSWKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B13CB0A1-4411-404C-A7DB-BB1441B089EC}";

        /// <summary>
        /// This manifest resource name must match the embedded file's default namespace and folder
        /// path. Otherwise GetManifestResourceStream returns null and the StreamReader constructor
        /// throws.
        /// </summary>
        private const string SupportedSSIDJSONFilePath = "IXVEVO.Omen.Features.Services.Install.Installer.Module.JSON.SupportDevice.json";
        private List<string> supportedSsidList;
        private List<string> SupportedSSIDList
        {
            get
            {
                // The list is loaded on first access and then cached for the module's lifetime;
                // the access is not synchronized.
                if (supportedSsidList == null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(SupportedSSIDJSONFilePath))
                    using (TextReader tr = new StreamReader(stream))
                    {
                        string jsonStr = tr.ReadToEnd();

                        supportedSsidList = JsonConvert.DeserializeObject<List<string>>(jsonStr);
                    }
                }
                return supportedSsidList;
            }
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // When the check fails, no view is registered and no module-loaded analytics are sent.
            if (IsSuperInstallerSupported())
            {
                regionManager.RegisterViewWithRegion("EntireRegion", typeof(SuperInstallerControl));
                AnalyticsLocator.AnalyticsService.AddToLoadedModules(GetType().Name);

                string moduleName = GetType().Name;
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"Module initialized: {moduleName}");
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            if (!containerRegistry.IsRegistered<ISuperInstallerControlModel>())
            {
                containerRegistry.RegisterSingleton<ISuperInstallerControlModel, SuperInstallerControlModel>();
            }
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the whole file, so any previous flag content
        /// is replaced by the marker.
        /// </summary>
        private static void AddGASentFlag()
        {
            string folderPath = Path.GetDirectoryName(FlagFileFullPath);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            File.WriteAllText(FlagFileFullPath, GASentFlag);
        }

        private bool IsSuperInstallerSupported()
        {
            bool isSupported = false;
            // This only records whether the file exists; its content is checked later.
            bool addGaFlag = File.Exists(FlagFileFullPath);
            var currentSSID = DeviceModel.ThisSystemID;

            // List.Contains compares IDs ordinally and is case-sensitive. An ID that is not listed
            // returns false without reading the flag or the registry.
            if (SupportedSSIDList.Contains(currentSSID))
            {
                // While the flag file exists, isSupported stays false; this branch only handles
                // analytics.
                if (addGaFlag)
                {
                    string content = File.ReadAllText(FlagFileFullPath);
                    // A flag file without the marker sends the event once, because AddGASentFlag
                    // then writes the marker and later starts skip this block.
                    if (!content.Contains(GASentFlag))
                    {
                        string trackId = Guid.NewGuid().ToString();
                        AnalyticsLocator.AnalyticsService.TrackEvent(trackId, "SuperInstaller", "finish", "super_installer_restart", 0, true);
                        AddGASentFlag();
                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, Category=SuperInstaller, Action=finish");
                    }
                }
                else
                {
                    using (var hive = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64))
                    using (var omenSW = hive.OpenSubKey(LegacyOMENSWKey))
                    {
                        // A null subkey means the legacy uninstall entry is absent, so the
                        // decision moves on to the service checks.
                        if (omenSW == null)
                        {
                            // Check HPSysInfoCap and HPOmenCap
                            // Service status: 1 (0x1):  The given name if installed, but not running
                            IXVEVO.Omen.Core.Common.Enums.ServiceStatus status = Utility.GetServiceStatus("HPSysInfoCap");
                            // Only the Stoped status enables the installer; any other status falls
                            // through to the HPOmenCap check.
                            if (status == IXVEVO.Omen.Core.Common.Enums.ServiceStatus.Stoped)
                            {
                                this.LogInfo($"SuperInstallerModule: Doesn't has sysinfo cap, enable super installer. (status: {status})");
                                isSupported = true;
                            }
                            else
                            {
                                status = Utility.GetServiceStatus("HPOmenCap");
                                if (status == IXVEVO.Omen.Core.Common.Enums.ServiceStatus.Stoped)
                                {
                                    this.LogInfo($"SuperInstallerModule: Doesn't has omen cap, enable super installer. (status: {status})");
                                    isSupported = true;
                                }
                                else
                                {
                                    // Writing the flag, which already contains the marker, makes
                                    // later starts take the flag branch and send no event.
                                    AddGASentFlag();
                                    this.LogInfo($"SuperInstallerModule: Have both cap, create the flag file, so omen cc won't go through all check every time.");
                                }
                            }
                        }
                        else
                        {
                            this.LogInfo($"SuperInstallerModule: Has legacy omen app, enable super installer.");
                            isSupported = true;
                        }
                    }
                }
            }
            return isSupported;
        }
    }
}
