using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    /// <summary>
    /// Holds two routes into the SDK. The static ogh_sdk.dll entries bind the first time one of
    /// them is called, while LoadLibrary and GetProcAddress let the caller load a module by hand
    /// and wrap an export with Initialize_Raw. A delegate passed as EventCallback must stay
    /// referenced in a managed field for as long as the native side may call it, or the garbage
    /// collector can reclaim it and the callback will land in freed memory. The need_info flags of
    /// the Aria2 calls combine with OR. For example, 1 | 4 = 5 asks Aria2GetActiveTaskInfo for the
    /// gid and the totalLength.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// No SetLastError flag is set on the other kernel32 imports here. The runtime may also
        /// change the thread's last error between two calls, so this value is not guaranteed to
        /// belong to the call made just before it. For SetDllDirectory, Marshal.GetLastWin32Error
        /// returns the code saved at the call.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern uint GetLastError();

        /// <summary>
        /// Without a CharSet the path is marshalled as ANSI and the ANSI variant is bound. The
        /// search-path attribute governs how kernel32 itself is found, not the library named in
        /// dllToLoad. A zero handle means the load failed. Each successful load adds one reference
        /// to the module, which only FreeLibrary removes.
        /// </summary>
        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Export names are ANSI strings, which matches the default marshalling here. A zero result
        /// means the export was not found. A non-zero result can be wrapped with
        /// Marshal.GetDelegateForFunctionPointer as an Initialize_Raw. The module must stay loaded
        /// for as long as that delegate is used.
        /// </summary>
        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        /// <summary>
        /// This drops one reference taken by LoadLibrary. When the count reaches zero the module is
        /// unmapped, and any pointer or delegate obtained from GetProcAddress for it must no longer
        /// be called.
        /// </summary>
        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// CharSet.Auto binds to the Unicode entry point on current Windows. The directory set here
        /// is process-wide and changes where later LoadLibrary calls look, including the implicit
        /// load of ogh_sdk.dll. It therefore has to run before the first call to any ogh_sdk entry,
        /// since that load happens only once. Passing null restores the default search order.
        /// Because SetLastError is true, the failure code can be read with
        /// Marshal.GetLastWin32Error right after the call.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// 回调函数委托
        /// </summary>
        /// <param name="event_id"></param>
        /// <param name="data"></param>
        /// <param name="data_size"></param>
        public delegate void EventCallback(int event_id, string data, int data_size);

        /// <summary>
        /// Initialize 的非托管函数指针委托
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
        public delegate long Initialize_Raw(EventCallback callback);

        /// <summary>
        /// 初始化SDK
        /// </summary>
        /// <param name="callback">
        /// 回调函数，event_id事件id， data事件数据（json格式）， data_size事件数据大小
        /// </param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Initialize(EventCallback callback);

        /// <summary>
        /// 反初始化
        /// </summary>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void UnInitialize();

        /// <summary>
        /// 获取电脑硬件id
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Guid(out IntPtr guid);

        /// <summary>
        /// 安卓，检查是否安装模拟器
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool AndroidIsEngineInstalled();

        /// <summary>
        /// 安卓，安装模拟器
        /// </summary>
        /// <param name="channel_id">channel值：8： 全版本； 13：安卓R版本； 14：QBox（目前暂不提供这个选项）； 25：安卓R云游戏版本； 41 安卓R 传感器版本</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidInstallEngine(UInt32 channel_id);

        /// <summary>
        /// 安卓，卸载模拟器
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidUnInstallEngine();

        /// <summary>
        /// 安卓，获取已安装模拟器的信息
        /// </summary>
        /// <param name="installed_info">已安装模拟器信息</param>
        /// <param name="info_size">数据大小</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidGetInstalledEngineInfo(out IntPtr installed_info, out IntPtr info_size);

        /// <summary>
        /// 安卓，释放内存
        /// </summary>
        /// <param name="ptr">安卓字符串上的指针</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidReleasePtr(IntPtr ptr);

        /// <summary>
        /// 安卓，获取模拟器升级信息
        /// </summary>
        /// <param name="channel_id"></param>
        /// <param name="upgrade_info">模拟器升级信息</param>
        /// <param name="info_size">数据大小</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidGetEngineUpgradeInfo(UInt32 channel_id, out IntPtr upgrade_info, out IntPtr info_size);

        /// <summary>
        /// 安卓，升级模拟器
        /// </summary>
        /// <param name="channel_id"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidUpgradeEngine(UInt32 channel_id);

        /// <summary>
        /// 安卓，安装安卓app
        /// </summary>
        /// <param name="pkg_name">需要安装的包名</param>
        /// <param name="app_info">安卓app上的JSON字符串</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidInstallApp(string pkg_name, string app_info);

        /// <summary>
        /// 安卓，卸载app，传入app包名
        /// </summary>
        /// <param name="pkg_name"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidUnInstallApp(string pkg_name);

        /// <summary>
        /// 安卓，启动App，传入需要启动的无障碍包名、额外参数
        /// </summary>
        /// <param name="pkg_name"></param>
        /// <param name="extra_info"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidLaunchApp(string pkg_name, string extra_info);

        /// <summary>
        ///安卓， 关闭指定app
        /// </summary>
        /// <param name="pkg_name"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidCloseApp(string pkg_name);

        /// <summary>
        ///安卓， 获取已安装的app列表
        /// </summary>
        /// <param name="installed_app_info"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidGetInstalledApps(out IntPtr installed_app_info);

        /// <summary>
        /// 安卓，获取正在运行的app列表
        /// </summary>
        /// <param name="running_app_info"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidGetRunningList(out IntPtr running_app_info);

        /// <summary>
        ///安卓， 升级指定app，传入app包名
        /// </summary>
        /// <param name="pkg_name"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidUpgradeApp(string pkg_name);

        /// <summary>
        /// 安卓，云游戏是否已经安装
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CloudIsEngineInstalled();

        /// <summary>
        /// 安卓，开始安装云游戏外壳
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long CloudInstallEngine();

        /// <summary>
        /// 安卓，卸载云游戏
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long CloudUnInstallEngine();

        /// <summary>
        /// 安卓，启动云游戏
        /// </summary>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long CloudLaunchApp(string app_info);

        /// <summary>
        /// 安卓，获取安卓app下载根目录
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidDownloadRootPath(out IntPtr path);

        /// <summary>
        /// 获取app默认下载路径
        /// </summary>
        /// <param name="dir">存储的文件路径</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long AndroidDownloadAppDir(out IntPtr dir);

        /// <summary>
        /// 添加下载任务
        /// </summary>
        /// <param name="url">下载路径</param>
        /// <param name="dest">存储的文件路径</param>
        /// <param name="gid">任务id</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2AddTask(IntPtr url, IntPtr dest, out IntPtr gid);

        /// <summary>
        /// 开始下载任务
        /// </summary>
        /// <param name="gid">任务id</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2StartTask(IntPtr gid);

        /// <summary>
        /// 获取下载任务的信息
        /// </summary>
        /// <param name="gid">任务id</param>
        /// <param name="need_info">需要的信息种类 1：task.status 2：task.totalLength 4：task.completedLength 
        /// 8：task.uploadLength 16：task.bitfield 32：task.downloadSpeed 64：task.uploadSpeed 128：task.infoHash 
        /// 256：task.numSeeders 512：task.seeder 1024：task.pieceLength 2048：task.numPieces 4096：task.connections 
        /// 8192：task.errorCode 16384：task.errorMessage 32768：task.followedBy 65536：task.following 131072：task.belongsTo 
        /// 262144：task.dir 524288：task.files 1048576：task.bittorrent 可以通过or的方式获取多种信息（上面注释）</param>
        /// <param name="task_info">下载任务信息</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2GetTaskInfo(IntPtr gid, IntPtr need_info, out IntPtr task_info);

        /// <summary>
        /// 获取所有下载任务的信息
        /// </summary>
        /// <param name="need_info">需要的信息种类
        ///  1：task.gid 2：task.progress 4：task.totalLength 
        ///  8：task.completedLength 16：task.downloadSpeed 
        ///  32：task.status 64：task.errorCode 128：task.errorMessage
        ///  256：task.remoteFile 512：task.originalpath 
        ///  1024：task.ip 2048：task.downlocpath。
        ///  可以通过or的方式获取多种信息（上面注释）</param>
        /// <param name="task_info">任务信息数组</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2GetActiveTaskInfo(IntPtr need_info, out IntPtr task_info);

        /// <summary>
        /// 暂停任务
        /// </summary>
        /// <param name="gid">任务id</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2PauseTask(IntPtr gid);

        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="gid">任务id</param>
        /// <returns></returns>
        [DllImport("ogh_sdk.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern long Aria2CancelTask(IntPtr gid);
    }
}
