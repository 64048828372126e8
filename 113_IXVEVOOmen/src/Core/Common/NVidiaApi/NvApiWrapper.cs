/*
 * Exposes functions of a native NVIDIA library as public static methods: version and
 * initialization, physical GPU enumeration, static-colour lighting, a UI control toggle,
 * temperature and utilization readings, a maximum frame rate, and I2C lighting with its firmware
 * version. Each wrapper returns the native result code or value unchecked, so callers must read
 * the integers themselves. The enumeration wrapper copies the count through a local. The two I2C
 * wrappers share one lock, so their native calls never run at the same time.
 */
using System;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;

namespace IXVEVO.Omen.Core.Common.NVidiaApi
{
    public static class NvApiWrapper
    {
        private const string _dllPath = "NvidiaApi.dll";
        /// <summary>
        /// Shared by SetNvidiaI2CLighting and GetNvidiaI2CLightingVersion so that I2C commands run
        /// one after another.
        /// </summary>
        private static readonly object _i2cCommandLock = new object();

        [DllImport("NvidiaApi.dll", EntryPoint = "Version")]
        static extern double Version();

        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaAPI_Initialize")]
        static extern int Init();

        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaAPI_EnumPhysicalGPUs")]
        static extern int EnumGpus(IntPtr intptr, ref UInt32 gpuCount);

        [DllImport("NvidiaApi.dll", EntryPoint = "SetStaticColor")]
        static extern int SetStaticColor(byte r, byte g, byte b, byte brightness);

        [DllImport("NvidiaApi.dll", EntryPoint = "SetStaticColorForAllTheSameEffect")]
        static extern int SetStaticColorForAllTheSameEffect(byte r, byte g, byte b, byte brightness);

        [DllImport("NvidiaApi.dll", EntryPoint = "SetStaticColorByGpu")]
        static extern int SetStaticColorByGpu(int gpuNum, byte r, byte g, byte b, byte brightness);

        /// <summary>
        /// Without a MarshalAs attribute, the bool is marshalled as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaAPI_SYS_UIControl")]
        static extern int NvidiaAPI_SYS_UIControl(bool on);

        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaAPI_GetGPUTemperature")]
        static extern int NvidiaAPI_GetGPUTemperature();

        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaAPI_GetGPUUtilization")]
        static extern int NvidiaAPI_GetGPUUtilization();

        [DllImport("NvidiaApi.dll", EntryPoint = "SetMaxFrameRate")]
        static extern int SetMaxFrameRate(int maxFrameRate);

        [DllImport("NvidiaApi.dll", EntryPoint = "GetMaxFrameRate")]
        static extern int GetMaxFrameRate();

        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaI2CLighting")]
        private static extern int NvidiaI2CLighting(Rtxi2CLightingData data);

        /// <summary>
        /// Unlike the other imports, this one is declared Cdecl with Unicode marshalling, and it
        /// returns a raw pointer that is turned into a string by the wrapper.
        /// </summary>
        [DllImport("NvidiaApi.dll", EntryPoint = "NvidiaI2CFwVersion", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NvidiaI2CFwVersion();

        public static double NVAPI_Version()
        {
            return Version();
        }

        public static int NVAPI_Init()
        {
            return Init();
        }

        public static int NVAPI_EnumGpus(IntPtr intptr, ref UInt32 gpuCount)
        {
            // The native call writes into a local that starts at 0, and gpuCount is always
            // overwritten afterwards. If the native side leaves the value untouched, the caller
            // gets 0 whatever it passed in.
            UInt32 data = 0;
            int result = EnumGpus(intptr, ref data);
            gpuCount = data;
            // The result code is returned as is; gpuCount is updated even when that code signals a
            // failure.
            return result;
        }

        public static int NVAPI_SetStaticColor(byte r, byte g, byte b, byte brightness)
        {
            return SetStaticColor(r, g, b, brightness);
        }

        public static int NVAPI_SetStaticColorForAllTheSameEffect(byte r, byte g, byte b, byte brightness)
        {
            return SetStaticColorForAllTheSameEffect(r, g, b, brightness);
        }

        public static int NVAPI_SetStaticColorByGpu(int gpuNum, byte r, byte g, byte b, byte brightness)
        {
            return SetStaticColorByGpu(gpuNum, r, g, b, brightness);
        }

        public static int NVAPI_SYS_UIControl(bool on)
        {
            return NvidiaAPI_SYS_UIControl(on);
        }

        public static int NVAPI_GetGPUTemperature()
        {
            return NvidiaAPI_GetGPUTemperature();
        }

        public static int NVAPI_GetGPUUtilization()
        {
            return NvidiaAPI_GetGPUUtilization();
        }

        public static int NVAPI_SetMaxFrameRate(int maxFrameRate)
        {
            return SetMaxFrameRate(maxFrameRate);
        }

        public static int NVAPI_GetMaxFrameRate()
        {
            return GetMaxFrameRate();
        }

        /// <summary>
        /// Lock used to ensure I2C commands are executed sequentially and not in parallel.
        /// Prevents interference between I2C commands.
        /// </summary>
        public static int SetNvidiaI2CLighting(Rtxi2CLightingData data)
        {
            // Blocks until any other I2C call has finished.
            lock (_i2cCommandLock)
            {
                return NvidiaI2CLighting(data);
            }
        }

        public static string GetNvidiaI2CLightingVersion()
        {
            lock (_i2cCommandLock)
            {
                // The returned pointer is read as a UTF-16 string while the lock is still held. A
                // null pointer gives a null string.
                return Marshal.PtrToStringUni(NvidiaI2CFwVersion());
            }
        }

    }

}
