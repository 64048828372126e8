namespace IXVEVO.Omen.Core.Api.DXGI
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>DXGI factory creation (dxgi.dll) for the adapter enumeration of CommonSystemInfoHelper.</summary>
    public static class DXGIFunctions
    {
        [DllImport("dxgi.dll", EntryPoint = "CreateDXGIFactory1")]
        private static extern HRESULT CreateDXGIFactory1(ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out IDXGIFactory ppFactory);

        public static ComObject<IDXGIFactory> CreateDXGIFactory()
        {
            var iid = typeof(IDXGIFactory).GUID;
            CreateDXGIFactory1(ref iid, out var factory).ThrowOnError();
            return new ComObject<IDXGIFactory>(factory);
        }
    }

    /// <summary>Holds a COM object and releases it on Dispose.</summary>
    public sealed class ComObject<T> : IDisposable where T : class
    {
        public ComObject(T obj) { Object = obj; }

        public T Object { get; private set; }

        public void Dispose()
        {
            if (Object != null && Marshal.IsComObject(Object))
            {
                Marshal.ReleaseComObject(Object);
            }
            Object = null;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct HRESULT
    {
        public int Value;

        public bool IsError => Value < 0;

        public void ThrowOnError()
        {
            if (IsError)
            {
                Marshal.ThrowExceptionForHR(Value);
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DXGI_ADAPTER_DESC
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Description;
        public uint VendorId;
        public uint DeviceId;
        public uint SubSysId;
        public uint Revision;
        public UIntPtr DedicatedVideoMemory;
        public UIntPtr DedicatedSystemMemory;
        public UIntPtr SharedSystemMemory;
        public long AdapterLuid;
    }

    [ComImport, Guid("770aae78-f26f-4dba-a829-253c83d1b387"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDXGIFactory
    {
        // IDXGIObject
        void SetPrivateData(ref Guid name, uint dataSize, IntPtr data);
        void SetPrivateDataInterface(ref Guid name, [MarshalAs(UnmanagedType.IUnknown)] object unknown);
        void GetPrivateData(ref Guid name, ref uint dataSize, IntPtr data);
        void GetParent(ref Guid riid, out IntPtr parent);
        // IDXGIFactory
        [PreserveSig]
        HRESULT EnumAdapters(uint adapter, [MarshalAs(UnmanagedType.Interface)] ref IDXGIAdapter ppAdapter);
        void MakeWindowAssociation(IntPtr windowHandle, uint flags);
        void GetWindowAssociation(out IntPtr windowHandle);
        void CreateSwapChain(IntPtr device, IntPtr desc, out IntPtr swapChain);
        void CreateSoftwareAdapter(IntPtr module, out IntPtr adapter);
    }

    [ComImport, Guid("2411e7e1-12ac-4ccf-bd14-9798e8534dc0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDXGIAdapter
    {
        // IDXGIObject
        void SetPrivateData(ref Guid name, uint dataSize, IntPtr data);
        void SetPrivateDataInterface(ref Guid name, [MarshalAs(UnmanagedType.IUnknown)] object unknown);
        void GetPrivateData(ref Guid name, ref uint dataSize, IntPtr data);
        void GetParent(ref Guid riid, out IntPtr parent);
        // IDXGIAdapter
        void EnumOutputs(uint output, out IntPtr ppOutput);
        DXGI_ADAPTER_DESC GetDesc();
        void CheckInterfaceSupport(ref Guid interfaceName, out long umdVersion);
    }
}
