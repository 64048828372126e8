/*
 * Lists, disables and re-enables the Windows services whose names appear in the WindowsServiceType
 * enum, as one tweak item. For each such service present on the machine, GetDefaultSettings builds
 * one entry for its Start value under HKLM, with 4 as the boosted value and 2 as the default. The
 * constructor stores this map in data, and Boost and Restore look up each requested name in it.
 * Boost stops a service and writes the disabled value; Restore re-enables a stopped or paused
 * service and starts it.
 */
using GameBoosterLib.WindowsService;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Management;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class WindowsServices : TweaksObject
    {
        /// <summary>
        /// Keeps only installed services whose names match a WindowsServiceType name, and reads
        /// each one's description from its WMI Win32_Service object.
        /// </summary>
        public static List<ServiceData> GetWindowsServies()
        {
            List<ServiceData> serviceDatas = new List<ServiceData>();
            List<ServiceController> systemServices = ServiceController.GetServices().ToList();
            var windowsServiceNames = Enum.GetNames(typeof(WindowsServiceType)).ToList();
            systemServices.FindAll(x => windowsServiceNames.Contains(x.ServiceName)).ForEach(item =>
            {
                using (ManagementObject mo = new ManagementObject(new ManagementPath(string.Format("Win32_Service.Name='{0}'", item.ServiceName))))
                {
                    // Description is null when WMI returns no value for it.
                    ServiceData serviceData = new ServiceData { Controller = item, Description = mo["Description"]?.ToString() };
                    serviceDatas.Add(serviceData);
                }
            });
            return serviceDatas;
        }


        public static void EnableService(ServiceController service)
        {
            try
            {
                // Only a disabled service is changed; any other start mode is left as it is.
                if (service.StartType == ServiceStartMode.Disabled)
                {
                    // Writing under HKLM needs administrator rights. The start mode is also set
                    // through the service manager, so it applies without a reboot.
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + service.ServiceName, true);
                    if (rk != null)
                    {
                        rk.SetValue("Start", 2);
                    }
                    using (ManagementObject mo = new ManagementObject(new ManagementPath(string.Format("Win32_Service.Name='{0}'", service.ServiceName))))
                    {
                        // The WMI ChangeStartMode call uses the Automatic mode, matching the
                        // registry value of 2 written above.
                        mo.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });
                    }
                }
            }
            catch(Exception ex)
            {
                ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error("Service EnableService API  Exception : " + ex.Message);
            }
        }

        public static void DisableService(ServiceController service)
        {
            try
            {
                // Services that are already disabled are not touched; for the rest, the service
                // handle is checked before the registry write.
                if (service.StartType != ServiceStartMode.Disabled)
                {
                    using (service.ServiceHandle)
                    {
                        if (!service.ServiceHandle.IsInvalid)
                        {
                            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + service.ServiceName, true);
                            if (rk != null)
                            {
                                // 4 is the disabled start value. Unlike EnableService, no
                                // service-manager call follows, so the change is only written to
                                // the registry.
                                rk.SetValue("Start", 4);
                            }

                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ((IXVEVO.Omen.Logger.Trace)OMENEventSource.Log).Error("Service DisableService API  Exception : " + ex.Message);
            }
        }

        public WindowsServices()
        {
            // data holds the per-service registry entries that Boost and Restore look up by
            // service name.
            data = GetCurrentSettings();
            DisplayName = "WindowsServices";
        }

        public override Dictionary<string, List<TweaksRegistry>> GetCurrentSettings()
        {
            return GetDefaultSettings();
        }

        public override Dictionary<string, List<TweaksRegistry>> GetDefaultSettings()
        {
            var result = new Dictionary<string, List<TweaksRegistry>>();
            List<ServiceController> systemServices = ServiceController.GetServices().ToList();
            var systemServiceNames = Enum.GetNames(typeof(WindowsServiceType)).ToList();
            // Enum names are kept only when a matching installed service exists, so the map's keys
            // follow enum order and never name a missing service.
            systemServiceNames.FindAll(y => systemServices.Find(z => z.ServiceName == y) != null).ForEach(x =>
            {
                result.Add(x, new List<TweaksRegistry>()
                {
                    new TweaksRegistry()
                    {
                        Root = Registry.LocalMachine,
                        Path = @"SYSTEM\CurrentControlSet\Services\"+x+@"\",
                        Key = @"Start",
                        BoosterValue = @"4",
                        DefaultValue = @"2",
                    }
                });
            });
            return result;
        }

        public override Dictionary<string, bool> Boost(List<string> boostItems)
        {
            Dictionary<string, bool> resultList = new Dictionary<string, bool>();
            boostItems?.ForEach(i =>
            {
                // Each name maps to a single-entry list, so the inner loop runs once per service
                // and adds one result.
                data[i]?.ForEach(x =>
                {
                    try
                    {
                        using (ServiceController service = new ServiceController(i))
                        {
                            // Stop is requested only for a service that is not stopped, stopping
                            // or paused.
                            if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending && service.Status != ServiceControllerStatus.Paused)
                            {
                                service.Stop();
                            }
                            DisableService(service);
                            // The result is true when the entry's current value equals its booster
                            // value of 4.
                            bool enable = x.BoosterValue.ToString() == x.CurrentValue.ToString();
                            resultList.Add(i, enable);
                        }
                    }
                    catch(Exception ex)
                    {
                        this.LogError("WindowsServices  Boost  " + "exception = " + ex.Message);
                    }
                });
            });
            return resultList;
        }

        public override Dictionary<string, bool> Restore(List<string> rstoreItems)
        {
            Dictionary<string, bool> resultList = new Dictionary<string, bool>();
            rstoreItems?.ForEach(i =>
            {
                data[i]?.ForEach(x =>
                {
                    try
                    {
                        using (ServiceController service = new ServiceController(i))
                        {
                            // Restore acts only on a stopped, stopping or paused service. It
                            // re-enables the service first, since a disabled service cannot be
                            // started, and then starts it.
                            if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending || service.Status == ServiceControllerStatus.Paused)
                            {
                                EnableService(service);
                                service.Start();
                            }
                            // True when the entry's current value equals its default value of 2.
                            bool enable = x.DefaultValue.ToString() == x.CurrentValue.ToString();
                            resultList.Add(i, enable);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError("WindowsServices  Restore  " + "exception = " + ex.Message);
                    }
                });
            });
            return resultList;
        }
    }
}
