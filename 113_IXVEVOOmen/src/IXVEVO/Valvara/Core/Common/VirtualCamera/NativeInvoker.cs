/*
 * Wraps the exported functions of a native effect engine DLL as static methods covering camera
 * capture, effect settings, shared-memory frame reads and camera event callbacks. A static
 * constructor points the DLL search path at a fixed folder under Program Files, then sends the
 * assembly version and a store-build flag to the engine. The runtime runs it before any static
 * member is used, so this setup comes before any wrapper reaches the native side. The engine
 * wrappers catch any exception, including a missing DLL or entry point, log it, and return a
 * neutral value such as 0, false, an empty list or an empty string. GetDeviceListAsync and
 * GetLocalAppDataFolder do not touch the engine, and CopyMemory is exposed raw.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;

namespace IXVEVO.Omen.Core.Common.VirtualCamera
{
  public class NativeInvoker
  {
    /// <summary>
    /// Bare file name, so where the DLL is found depends on the DLL search path; SetSdkEnvironment
    /// extends that path before the first native call loads the library.
    /// </summary>
    private const string DLL_NAME = "EffectEngine.dll";

    [DllImport(DLL_NAME, EntryPoint = "SharedMemoryInit")]
    private static extern void _SharedMemoryInit();

    [DllImport(DLL_NAME, EntryPoint = "SharedMemoryDeInit")]
    private static extern void _SharedMemoryDeInit();

    /// <summary>
    /// Both byte arrays go to native code as pointers to their elements, and lDataLen is passed as
    /// a 64-bit value; the int result is handed back unchanged by SharedMemoryRead.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "SharedMemoryRead")]
    private static extern int _SharedMemoryRead(byte[] pHeader, byte[] pData, long lDataLen);

    [DllImport(DLL_NAME, EntryPoint = "StartCapture")]
    private static extern void _StartCapture();

    [DllImport(DLL_NAME, EntryPoint = "SwitchCamera")]
    private static extern void _SwitchCamera(int index);

    /// <summary>
    /// The effect indices arrive as an int array plus a separate count; the count is not checked
    /// against the array length on this side.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "SwitchEffect")]
    private static extern void _SwitchEffect(int[] index, int length);

    [DllImport(DLL_NAME, EntryPoint = "ShowCameraSettings", CharSet = CharSet.Unicode)]
    private static extern void _ShowCameraSettings(IntPtr handle, string name);

    /// <summary>
    /// A bool parameter is marshaled by default as a 4-byte Win32 BOOL, so the engine receives an
    /// int.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "SetCompModeOn")]
    private static extern void _SetCompModeOn(bool isOn);

    [DllImport(DLL_NAME, EntryPoint = "SetBlurStrength")]
    private static extern void _SetBlurStrength(float strength);

    [DllImport(DLL_NAME, EntryPoint = "SetBgImg", CharSet = CharSet.Unicode)]
    private static extern void _SetBgImg(string imgPath);

    [DllImport(DLL_NAME, EntryPoint = "SetMode")]
    private static extern void _SetMode(int mode);

    [DllImport(DLL_NAME, EntryPoint = "SetDenoiseStrength")]
    private static extern void _SetDenoiseStrength(float strength);

    [DllImport(DLL_NAME, EntryPoint = "SetModeSuperRes")]
    private static extern void _SetModeSuperRes(int mode);

    [DllImport(DLL_NAME, EntryPoint = "SetResolution")]
    private static extern void _SetResolution(int width, int height, int fps);

    [DllImport(DLL_NAME, EntryPoint = "SetIsPreview")]
    private static extern void _SetIsPreview(bool isPreview);

    [DllImport(DLL_NAME, EntryPoint = "SetIsFlip")]
    private static extern void _SetIsFlip(bool isFlip);

    [DllImport(DLL_NAME, EntryPoint = "SetZoomSize")]
    private static extern void _SetZoomSize(int size);

    [DllImport(DLL_NAME, EntryPoint = "SetIsSuspend")]
    private static extern void _SetIsSuspend(bool isSuspend);

    /// <summary>
    /// The engine fills a COM SAFEARRAY of BSTRs through an out parameter; the marshaler turns it
    /// into a managed string array, which may come back null.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "GetDeviceList", CallingConvention = CallingConvention.StdCall)]
    private static extern void _GetDeviceList([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] managedStringArray);

    [DllImport("shell32.dll", EntryPoint = "SHGetFolderPath", CharSet = CharSet.Unicode)]
    private static extern int _SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

    /// <summary>
    /// Adds one folder to the search order used by later DLL loads, including the lazy load of the
    /// engine DLL; the bool result reports success, and the last Win32 error is kept on failure.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetDllDirectory(string path);

    /// <summary>
    /// Exposed directly with no try/catch or logging, unlike the engine wrappers; len is a byte
    /// count, and both pointers must stay valid for that many bytes.
    /// </summary>
    [DllImport("kernel32.dll")]
    public static extern void CopyMemory(IntPtr dst, IntPtr src, uint len);

    /// <summary>
    /// The delegate is turned into a native function pointer, which does not keep the delegate
    /// alive; the caller must hold a reference to it for as long as the engine may invoke it.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "RegisterCameraOpenCallback")]
    private static extern void _RegisterCameraOpenCallback([MarshalAs(UnmanagedType.FunctionPtr)] CameraOpenCallback callback);

    [DllImport(DLL_NAME, EntryPoint = "RegisterCameraStateCallback")]
    private static extern void _RegisterCameraStateCallback([MarshalAs(UnmanagedType.FunctionPtr)] CameraStateCallback callback);

    [DllImport(DLL_NAME, EntryPoint = "RegisterCameraUnplugCallback")]
    private static extern void _RegisterCameraUnplugCallback([MarshalAs(UnmanagedType.FunctionPtr)] CameraUnplugCallback callback);

    [DllImport(DLL_NAME, EntryPoint = "IsCameraInUse", CharSet = CharSet.Unicode)]
    private static extern bool _IsCameraInUse(string name);

    [DllImport(DLL_NAME, EntryPoint = "SetLogVersion", CharSet = CharSet.Unicode)]
    private static extern bool _SetLogVersion(string version);

    [DllImport(DLL_NAME, EntryPoint = "SetIsStoreBuild")]
    private static extern void _SetIsStoreBuild(bool isStore);

    /// <summary>
    /// Order matters: the DLL directory must be set before SetLogVersion causes the first load of
    /// the engine DLL. SetLogVersion and SetIsStoreBuild catch and log their own failures, so a
    /// missing engine DLL does not make type initialization throw.
    /// </summary>
    static NativeInvoker()
    {
      SetSdkEnvironment();
      // The version string has the assembly version's four parts, for example 1.2.3.4.
      SetLogVersion(Assembly.GetExecutingAssembly().GetName().Version.ToString());
      SetIsStoreBuild(true);
    }

    /// <summary>
    /// The Program Files folder reported depends on process bitness; the folder is logged and then
    /// registered, and the bool returned by SetDllDirectory is ignored.
    /// </summary>
    public static void SetSdkEnvironment()
    {
      string dllDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\IXVEVO\VALVARA-Broadcast\Common";

      OMENEventSource.Log.Info($"SetSdkEnvironment(), dllDirectory = {dllDirectory}");
      SetDllDirectory(dllDirectory);
    }

    public static void SharedMemoryInit()
    {
      try
      {
        _SharedMemoryInit();
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SharedMemoryInit() failed: {ex.Message}");
      }
    }

    public static void SharedMemoryDeInit()
    {
      try
      {
        _SharedMemoryDeInit();
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SharedMemoryDeInit() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// Returns 0 without calling native code when either buffer is null, and 0 when the call
    /// throws, so 0 alone cannot separate a failure from a native result of 0.
    /// </summary>
    public static int SharedMemoryRead(byte[] pHeader, byte[] pData, long lDataLen)
    {
      int result = 0;

      try
      {
        if (pHeader != null && pData != null)
        {
          result = _SharedMemoryRead(pHeader, pData, lDataLen);
        }
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SharedMemoryRead() failed: {ex.Message}");
      }

      return result;
    }

    public static void StartCapture()
    {
      try
      {
        _StartCapture();
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] StartCapture() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// The index is passed straight through with no range check against the device list.
    /// </summary>
    public static void SwitchCamera(int index)
    {
      try
      {
        _SwitchCamera(index);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SwitchCamera() failed: {ex.Message}");
      }
    }

    public static void SwitchEffect(int[] index, int length)
    {
      try
      {
        _SwitchEffect(index, length);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SwitchEffect() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// handle and name are forwarded unchanged, with name marshaled as UTF-16 per the import's
    /// Unicode charset.
    /// </summary>
    public static void ShowCameraSettings(IntPtr handle, string name)
    {
      try
      {
        _ShowCameraSettings(handle, name);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] ShowCameraSettings() failed: {ex.Message}");
      }
    }

    public static void SetCompModeOn(bool isOn)
    {
      try
      {
        _SetCompModeOn(isOn);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetCompModeOn() failed: {ex.Message}");
      }
    }

    public static void SetBlurStrength(float strength)
    {
      try
      {
        _SetBlurStrength(strength);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetBlurStrength() failed: {ex.Message}");
      }
    }

    public static void SetBgImg(string imgPath)
    {
      try
      {
        _SetBgImg(imgPath);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetBgImg() failed: {ex.Message}");
      }
    }

    public static void SetMode(int mode)
    {
      try
      {
        _SetMode(mode);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetMode() failed: {ex.Message}");
      }
    }

    public static void SetDenoiseStrength(float strength)
    {
      try
      {
        _SetDenoiseStrength(strength);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetDenoiseStrength() failed: {ex.Message}");
      }
    }

    public static void SetModeSuperRes(int mode)
    {
      try
      {
        _SetModeSuperRes(mode);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetModeSuperRes() failed: {ex.Message}");
      }
    }

    public static void SetResolution(int width, int height, int fps)
    {
      try
      {
        _SetResolution(width, height, fps);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetResolution() failed: {ex.Message}");
      }
    }

    public static void SetIsPreview(bool isPreview)
    {
      try
      {
        _SetIsPreview(isPreview);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetIsPreview() failed: {ex.Message}");
      }
    }

    public static void SetIsFlip(bool isFlip)
    {
      try
      {
        _SetIsFlip(isFlip);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetIsFlip() failed: {ex.Message}");
      }
    }

    public static void SetZoomSize(int size)
    {
      try
      {
        _SetZoomSize(size);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetZoomSize() failed: {ex.Message}");
      }
    }

    public static void SetIsSuspend(bool isSuspend)
    {
      try
      {
        _SetIsSuspend(isSuspend);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetIsSuspend() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// Returns an empty list both when the engine supplies no array and when the call fails, so
    /// callers cannot separate those two cases.
    /// </summary>
    public static List<string> GetDeviceList()
    {
      List<string> result = new List<string>();

      try
      {
        _GetDeviceList(out var safeArray);
        if (safeArray != null)
        {
          result.AddRange(safeArray);
        }
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] GetDeviceList() failed: {ex.Message}");
      }

      return result;
    }

    /// <summary>
    /// Enumerates video capture devices through WinRT DeviceInformation rather than the engine. It
    /// has no try/catch, so enumeration failures reach the awaiting caller. Names are kept in
    /// enumeration order, with duplicates kept.
    /// </summary>
    public static async Task<List<string>> GetDeviceListAsync()
    {
      List<string> names = new List<string>();
      var videoCaptureDevices = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);
      foreach (var info in videoCaptureDevices)
      {
        names.Add(info.Name);
      }

      return names;
    }

    /// <summary>
    /// Returns an empty string when the call throws; otherwise the HRESULT is not checked, and the
    /// result is whatever text the buffer holds after the call.
    /// </summary>
    public static string GetLocalAppDataFolder()
    {
      string result = "";

      try
      {
        // 260 characters is MAX_PATH, the buffer size SHGetFolderPath expects for its output path.
        StringBuilder sb = new StringBuilder(260);
        _SHGetFolderPath(IntPtr.Zero, 0x1C /* CSIDL_LOCAL_APPDATA */, IntPtr.Zero, 0, sb);
        result = sb.ToString();
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] GetLocalAppDataFolder() failed: {ex.Message}");
      }

      return result;
    }

    /// <summary>
    /// These signatures describe functions the engine calls back into managed code, so their
    /// StdCall convention and parameter types have to match how the engine invokes them.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void CameraOpenCallback(bool isOpen);

    /// <summary>
    /// All four values arrive as UTF-16 strings, including the streaming flag and the process id,
    /// so handlers must parse them themselves.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    public delegate void CameraStateCallback(string cameraName, string isStreaming, string pid, string processName);

    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    public delegate void CameraUnplugCallback(string resolution);

    public static void RegisterCameraOpenCallback(CameraOpenCallback callback)
    {
      try
      {
        _RegisterCameraOpenCallback(callback);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] RegisterCameraOpenCallback() failed: {ex.Message}");
      }
    }

    public static void RegisterCameraStateCallback(CameraStateCallback callback)
    {
      try
      {
        _RegisterCameraStateCallback(callback);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] RegisterCameraStateCallback() failed: {ex.Message}");
      }
    }

    public static void RegisterCameraUnplugCallback(CameraUnplugCallback callback)
    {
      try
      {
        _RegisterCameraUnplugCallback(callback);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] RegisterCameraUnplugCallback() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// Returns false both when the engine says the camera is not in use and when the native call
    /// fails.
    /// </summary>
    public static bool IsCameraInUse(string name)
    {
      bool result = false;

      try
      {
        result = _IsCameraInUse(name);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] IsCameraInUse() failed: {ex.Message}");
      }

      return result;
    }

    /// <summary>
    /// The engine's bool result is discarded; only exceptions are noticed, and they are logged.
    /// </summary>
    public static void SetLogVersion(string version)
    {
      try
      {
        _SetLogVersion(version);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetLogVersion() failed: {ex.Message}");
      }
    }

    /// <summary>
    /// The static constructor calls this with true.
    /// </summary>
    public static void SetIsStoreBuild(bool isStore)
    {
      try
      {
        _SetIsStoreBuild(isStore);
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"[VritualCamera] SetIsStoreBuild() failed: {ex.Message}");
      }
    }
  }
}
