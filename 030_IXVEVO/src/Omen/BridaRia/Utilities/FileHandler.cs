using System;
using System.IO;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.BridaRia.Utilities
{
    /// <summary>
    /// Keeps the gear-switch settings of each monitor (product + serial number) as a JSON file in
    /// %LocalAppData%\OGH\GearSwitch. A missing or unreadable file gives the product's defaults.
    /// </summary>
    public static class FileHandler
    {
        private static readonly object _fileLock = new object();

        private static string ConfigFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OGH", "GearSwitch");

        private static string ConfigPath(DisplayProductEnum display, string serialNumber) =>
            Path.Combine(ConfigFolder, $"{display}_{serialNumber}.json");

        public static GearSwitchDataInfo ReadConfigFile(DisplayProductEnum display, string serialNumber)
        {
            lock (_fileLock)
            {
                try
                {
                    var path = ConfigPath(display, serialNumber);
                    if (File.Exists(path))
                    {
                        var data = JsonConvert.DeserializeObject<GearSwitchDataInfo>(File.ReadAllText(path));
                        if (data != null)
                            return data;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("FileHandler.ReadConfigFile exception: " + ex.Message);
                }
                return AccessoryMonitorDefaultConfigHelper.GearSwitchDefaultData(display);
            }
        }

        public static void WriteConfigFile(DisplayProductEnum display, string serialNumber, GearSwitchDataInfo data)
        {
            lock (_fileLock)
            {
                try
                {
                    Directory.CreateDirectory(ConfigFolder);
                    File.WriteAllText(ConfigPath(display, serialNumber), JsonConvert.SerializeObject(data));
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("FileHandler.WriteConfigFile exception: " + ex.Message);
                }
            }
        }
    }
}
