/*
 * Builds a list of the machine's video adapters by enumerating DXGI adapters, and exposes it as
 * VideoController records. Each record's Name and Caption hold the adapter description, and
 * PNPDeviceID holds an id string built from the adapter's ids. The first read of VideoControllers
 * does the enumeration under a lock with a second null test. Threads that race on that first read
 * therefore wait and then share one list. Later reads return the cached list without taking the
 * lock.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure
{
    using IXVEVO.Omen.Core.Api.DXGI;
    using System.Collections.Generic;

    public static class CommonSystemInfoHelper
    {
        private static readonly object VideoControllersLock = new object();
        private static List<VideoController> videoControllers;
        public static List<VideoController> VideoControllers
        {
            get
            {
                // The outer test skips the lock once the list exists. The inner test stops a
                // thread that waited on the lock from enumerating a second time.
                if (videoControllers == null)
                {
                    lock (VideoControllersLock)
                    {
                        if (videoControllers == null)
                        {
                            HashSet<string> pnpDeviceIds = new HashSet<string>();
                            var controllers = new List<VideoController>();

                            IDXGIAdapter adapter = default;
                            using (var factory = IXVEVO.Omen.Core.Api.DXGI.DXGIFunctions.CreateDXGIFactory())
                            {
                                // Adapter indexes are tried from 0 upward with no fixed bound. The
                                // loop ends when EnumAdapters reports an error, which DXGI returns
                                // once the index passes the last adapter.
                                for (int n = 0; ; n++)
                                {
                                    var result = factory.Object.EnumAdapters((uint)n, ref adapter);
                                    if (result.IsError)
                                    {
                                        break;
                                    }
                                    var adapterDesc = adapter.GetDesc();
                                    if (adapterDesc.VendorId == 0x1414)
                                    {
                                        continue;
                                    }
                                    var description = adapterDesc.Description;
                                    // Builds a CALMETIX-style id from vendor, device and subsystem ids,
                                    // for example vendor 0x10DE and device 0x1F95 give
                                    // "CALMETIX\VEN_10DE&DEV_1F95&SUBSYS_...", with the subsystem as
                                    // eight hex digits.
                                    var pnpDeviceId = $"CALMETIX\\VEN_{adapterDesc.VendorId:X4}&DEV_{adapterDesc.DeviceId:X4}&SUBSYS_{adapterDesc.SubSysId:X8}";
                                    // Adapters that yield the same id string are added once, and
                                    // the first one enumerated keeps its description. Two
                                    // identical cards with equal subsystem ids are an example.
                                    if (!pnpDeviceIds.Contains(pnpDeviceId))
                                    {
                                        pnpDeviceIds.Add(pnpDeviceId);
                                        controllers.Add(new VideoController() { Name = description, Caption = description, PNPDeviceID = pnpDeviceId });
                                    }
                                }
                            }
                            // The field is assigned only after enumeration ends, so a reader that
                            // skips the lock never sees a partly filled list.
                            videoControllers = controllers;
                        }
                    }
                }
                return videoControllers;
            }
        }
    }

    /// <summary>
    /// Plain record for one adapter; the helper above sets all three properties.
    /// </summary>
    public class VideoController
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string PNPDeviceID { get; set; }
    }
}
