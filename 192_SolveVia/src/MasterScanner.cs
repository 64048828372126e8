/*
 * Finds fan controller devices among local HID devices using a fixed table of ID rows. FindDevices
 * goes through each row and keeps every device that matches the row's first two IDs and whose path
 * contains "mi_02". Each kept device is wrapped in a Master, which also receives the row's last
 * two values. FindBootDevice returns the first device matching a given pair of IDs, or null.
 * FanDeviceList is never cleared, so each FindDevices call adds to the results of earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolveVia
{
    public class MasterScanner
    {
        private List<Master> FanDeviceList { get; set; }

        public MasterScanner()
        {
            this.FanDeviceList = new List<Master>();
        }

        /// <summary>
        /// Each row gives vendor ID, product ID, then the values passed as bootVid and bootPid.
        /// These last two are written in decimal; 1046 equals 0x0416 and 16137 equals 0x3F09.
        /// </summary>
        private static int[,] HidDeviceIds = new int[,]
                {

                    { 0x0416, 0x7375, 1046, 16137 },
                    { 0x03F0, 0x7375, 1008, 16137 }
                };

        public static Master FindBootDevice(int VendorID, int ProductID)
        {

            {
                var deviceList = HidSharp.DeviceList.Local;//获取设备列表
                var hidDeviceList = deviceList.GetHidDevices(); //获取HID设备列表
                foreach (var dev in hidDeviceList)
                {

                    // Stops at the first match, so when several devices share these IDs only one
                    // is returned.
                    if (dev.VendorID == VendorID && dev.ProductID == ProductID)
                    {
                        var master = new Master(dev);
                        return master;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Copies only the first two columns of each row; the boot values are left out.
        /// </summary>
        public static List<IDs> GetMasterIds()
        {
            List<IDs> devIDs = new List<IDs>();
            for (int i = 0; i < HidDeviceIds.GetLength(0); i++)
            {
                var id = new IDs();
                id.VendorID = HidDeviceIds[i, 0];
                id.ProductID = HidDeviceIds[i, 1];
                devIDs.Add(id);
            }
            return devIDs;
        }

        public List<Master> FindDevices()
        {
            for (int i = 0; i < HidDeviceIds.GetLength(0); i++)
            {
                var VID = HidDeviceIds[i, 0];
                var PID = HidDeviceIds[i, 1];
                var bootVid = HidDeviceIds[i, 2];
                var bootPid = HidDeviceIds[i, 3];
                Find(VID, PID, bootVid, bootPid);
            }
            return FanDeviceList;
        }

        private void Find(int VendorID, int ProductID, int bootVid, int bootPid)
        {
            var deviceList = HidSharp.DeviceList.Local;//获取设备列表
            var hidDeviceList = deviceList.GetHidDevices(); //获取HID设备列表
            foreach (var dev in hidDeviceList)
            {

                if (dev.VendorID == VendorID && dev.ProductID == ProductID)
                {
                    // This is a case-sensitive substring test on the device path.
                    if (dev.DevicePath.Contains("mi_02"))
                    {
                        var master = new Master(dev, bootVid, bootPid);
                        FanDeviceList.Add(master);
                    }
                }
            }
        }

    }

    public class IDs
    {
        /// <summary>
        /// Int32.MinValue marks an ID that has not been set.
        /// </summary>
        public int VendorID = Int32.MinValue;
        public int ProductID = Int32.MinValue;
    }
}
