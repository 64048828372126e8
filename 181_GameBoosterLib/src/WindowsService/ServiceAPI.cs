using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using SystemCleanerLib.WindowsService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Text;

namespace GameBoosterLib.WindowsService;

/// <summary>
/// Stops the services the profile names while boosted and starts them again afterwards. Only
/// services of the category's list (BasicServiceList or AdvancedServiceList) that are running
/// are stopped; the built-in services of Service.BuildIn never are.
/// </summary>
public static class ServiceAPI
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

    private static readonly Dictionary<GameBoosterCategory, List<string>> _profileServices = new Dictionary<GameBoosterCategory, List<string>>();
    private static readonly Dictionary<GameBoosterCategory, List<string>> _stoppedServices = new Dictionary<GameBoosterCategory, List<string>>();

    public static List<ServiceData> GetBasicServies()
    {
        return GetServices(Enum.GetNames(typeof(BasicServiceList)));
    }

    public static List<ServiceData> GetAdvencedServies()
    {
        return GetServices(Enum.GetNames(typeof(AdvancedServiceList)));
    }

    public static void DoProfileChanged(List<string> serviceNames, GameBoosterCategory category)
    {
        _profileServices[category] = serviceNames ?? new List<string>();
    }

    public static bool Boost(GameBoosterCategory category, List<string> serviceNames, StringBuilder sb)
    {
        var allowed = GetListNames(category);
        var stopped = new List<string>();
        foreach (var name in (serviceNames ?? (_profileServices.TryGetValue(category, out var p) ? p : new List<string>())).Distinct())
        {
            if (!allowed.Contains(name) || Service.BuildIn.Contains(name))
                continue;
            try
            {
                using (var service = new ServiceController(name))
                {
                    if (service.Status != ServiceControllerStatus.Running || !service.CanStop)
                        continue;
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                    stopped.Add(name);
                    sb?.AppendLine($" | stop {name}");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ServiceAPI Boost " + name + " " + ex.Message);
            }
        }
        _stoppedServices[category] = stopped;
        return true;
    }

    public static bool Resume(GameBoosterCategory category, StringBuilder sb)
    {
        if (!_stoppedServices.TryGetValue(category, out var stopped))
            return true;
        foreach (var name in stopped)
        {
            try
            {
                using (var service = new ServiceController(name))
                {
                    if (service.Status == ServiceControllerStatus.Stopped)
                    {
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running, Timeout);
                    }
                    sb?.AppendLine($" | start {name}");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ServiceAPI Resume " + name + " " + ex.Message);
            }
        }
        _stoppedServices.Remove(category);
        return true;
    }

    private static List<string> GetListNames(GameBoosterCategory category)
    {
        return category == GameBoosterCategory.ADVANCED_SERVICES
            ? Enum.GetNames(typeof(AdvancedServiceList)).ToList()
            : Enum.GetNames(typeof(BasicServiceList)).ToList();
    }

    // Installed services among the names, with the description WMI gives.
    private static List<ServiceData> GetServices(string[] names)
    {
        var result = new List<ServiceData>();
        foreach (var service in ServiceController.GetServices().Where(x => names.Contains(x.ServiceName)))
        {
            string description = null;
            try
            {
                using (var mo = new ManagementObject(new ManagementPath($"Win32_Service.Name='{service.ServiceName}'")))
                {
                    description = mo["Description"]?.ToString();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ServiceAPI GetServices " + service.ServiceName + " " + ex.Message);
            }
            result.Add(new ServiceData { Controller = service, Description = description });
        }
        return result;
    }
}
