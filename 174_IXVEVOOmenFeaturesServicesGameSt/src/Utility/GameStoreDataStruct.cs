/*
 * Defines serializable data shapes for requests, responses and state notifications about mobile
 * apps, an Android engine, a cloud game engine, app downloads and analytics hits, plus one
 * converter. Nearly every type is a plain get/set property bag with a public parameterless
 * constructor, so a serializer can create an instance first and fill its properties afterwards.
 * Several types nest others: the installed-app responses hold InstalledAppInfo,
 * LaunchCloudAppRequest holds CloudAppInfo, ResumeDownloadAppInfo holds JSMobileAppInfo, and
 * DownloadWaitingTaskInfo holds MobileAppInfo. JSMobileAppInfo carries list-like fields as single
 * comma-joined strings, and Convertor.ToNativeMobileAppInfo splits them into the string arrays
 * that MobileAppInfo holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    /// <summary>
    /// Pairs a package name and a task id with an integer Status and a double Progress. Nothing
    /// here fixes the range or meaning of either value, so sender and reader must agree on them.
    /// </summary>
    [Serializable]
    public class QueryAppDownloadInstallStatus
    {
        public String PkgName { get; set; }

        public String TaskId { get; set; }

        public int Status { get; set; }

        public double Progress { get; set; }

        public QueryAppDownloadInstallStatus() { }
    }

    /// <summary>
    /// The constructor does not create the list, so AppDownloadInstallList stays null until it is
    /// assigned. Readers must handle null as well as an empty list.
    /// </summary>
    [Serializable]
    public class QueryAppDownloadInstallStatusResponse
    {
        public List<QueryAppDownloadInstallStatus> AppDownloadInstallList { get; set; }

        public QueryAppDownloadInstallStatusResponse() { }
    }

    /// <summary>
    /// Identifies the app to launch only by its package name, unlike LaunchCloudAppRequest, which
    /// carries a whole CloudAppInfo.
    /// </summary>
    [Serializable]
    public class LaunchMobileAppRequest
    {
        public String PkgName { get; set; }

        public LaunchMobileAppRequest() { }
    }

    /// <summary>
    /// IsSuccessed and IsMobileEngineRunning are independent flags. Check both rather than infer
    /// one from the other.
    /// </summary>
    [Serializable]
    public class LaunchMobileAppResponse
    {
        public bool IsSuccessed { get; set; }

        public bool IsMobileEngineRunning { get; set; }

        public String ErrorMsg { get; set; }

        public LaunchMobileAppResponse() { }
    }

    /// <summary>
    /// Has no members, so an instance only marks which request is meant.
    /// </summary>
    [Serializable]
    public class GetRunningAppListRequest
    {
        public GetRunningAppListRequest() { }
    }

    /// <summary>
    /// RunningAppList holds bare strings, with none of the InstalledAppInfo details, and stays null
    /// until set.
    /// </summary>
    [Serializable]
    public class GetRunningAppListResponse
    {
        public List<string> RunningAppList { get; set; }

        public GetRunningAppListResponse() { }
    }

    /// <summary>
    /// Like GetRunningAppListRequest, it carries no data of its own.
    /// </summary>
    [Serializable]
    public class GetInstalledAppListRequest
    {
        public GetInstalledAppListRequest() { }
    }

    /// <summary>
    /// Uses the same InstalledAppInfo element type as InstalledAppListInfo.list. A change to that
    /// type affects both lists.
    /// </summary>
    [Serializable]
    public class GetInstalledAppListResponse
    {
        public List<InstalledAppInfo> InstalledAppList { get; set; }

        public GetInstalledAppListResponse() { }
    }


    [Serializable]
    public class UpgradeMobileAppRequest
    {
        public String PkgName { get; set; }

        public UpgradeMobileAppRequest() { }
    }

    /// <summary>
    /// Echoes PkgName back, so a reply can be matched to the package in its
    /// UpgradeMobileAppRequest.
    /// </summary>
    [Serializable]
    public class UpgradeMobileAppResponse
    {
        public String PkgName { get; set; }

        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public UpgradeMobileAppResponse() { }
    }

    /// <summary>
    /// An empty request. The answer comes back in IsCloudEngineInstalledResponse.
    /// </summary>
    [Serializable]
    public class IsCloudEngineInstalledRequest
    {
        public IsCloudEngineInstalledRequest() { }
    }

    /// <summary>
    /// IsInstalled and ErrorMsg are set independently. A false IsInstalled with an empty ErrorMsg
    /// is a valid combination here.
    /// </summary>
    [Serializable]
    public class IsCloudEngineInstalledResponse
    {
        public bool IsInstalled { get; set; }

        public String ErrorMsg { get; set; }

        public IsCloudEngineInstalledResponse() { }
    }

    /// <summary>
    /// State is a bare int whose values are not interpreted anywhere in this file.
    /// </summary>
    [Serializable]
    public class InstallCloudEngineState
    {
        public int State { get; set; }

        public InstallCloudEngineState() { }
    }

    /// <summary>
    /// Uses the same Progress and Status pairing as QueryAppDownloadInstallStatus, but without a
    /// package name or task id, so it describes a single download.
    /// </summary>
    [Serializable]
    public class DownloadCloudEngineProgress
    {
        public double Progress { get; set; }

        public int Status { get; set; }

        public DownloadCloudEngineProgress() { }
    }

    [Serializable]
    public class InstallCloudEngineResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public InstallCloudEngineResponse() { }
    }

    [Serializable]
    public class IsNeedUpdateCloudEngineRequest
    {
        public IsNeedUpdateCloudEngineRequest() { }
    }

    /// <summary>
    /// Holds only IsSuccessed and ErrorMsg. There is no separate member that says whether an update
    /// is needed.
    /// </summary>
    [Serializable]
    public class IsNeedUpdateCloudEngineResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public IsNeedUpdateCloudEngineResponse() { }
    }

    /// <summary>
    /// Wraps the whole CloudAppInfo, so the receiver gets the name, icon, channel, package and
    /// check_update flag in one object.
    /// </summary>
    [Serializable]
    public class LaunchCloudAppRequest
    {
        public CloudAppInfo AppInformation { get; set; }

        public LaunchCloudAppRequest() { }
    }

    [Serializable]
    public class LaunchCloudAppResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public LaunchCloudAppResponse() { }
    }

    [Serializable]
    public class UpgradeMobileEngineResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public UpgradeMobileEngineResponse() { }
    }

    /// <summary>
    /// Has exactly the same members as UpgradeMobileEngineResponse. The two stay distinct types, so
    /// each can be told apart by type alone.
    /// </summary>
    [Serializable]
    public class SilentUpgradeMobileEngineResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public SilentUpgradeMobileEngineResponse() { }
    }

    /// <summary>
    /// CurrentVersion and UpgradeVersion are kept as strings. Nothing here parses or compares them,
    /// so any version comparison must happen elsewhere.
    /// </summary>
    [Serializable]
    public class UpgradeMobileEngineStart
    {
        public bool IsNeedUpgrade { get; set; }

        public String CurrentVersion { get; set; }

        public String UpgradeVersion { get; set; }

        public UpgradeMobileEngineStart() { }
    }

    /// <summary>
    /// Carries the result of a finished engine upgrade, with the same two members as
    /// UpgradeMobileEngineResponse.
    /// </summary>
    [Serializable]
    public class UpgradeMobileEngineComplete
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public UpgradeMobileEngineComplete() { }
    }

    /// <summary>
    /// Closes an app by package name, matching the key used by LaunchMobileAppRequest.
    /// </summary>
    [Serializable]
    public class CloseMobileAppRequest
    {
        public String PkgName { get; set; }

        public CloseMobileAppRequest() { }
    }

    [Serializable]
    public class CloseMobileAppResponse
    {
        public bool IsSuccessed { get; set; }

        public String ErrorMsg { get; set; }

        public CloseMobileAppResponse() { }
    }

    [Serializable]
    public class MobileEmulatorLaunchState
    {
        public int State { get; set; }             /*安卓模拟器启动状态，0 未启动，1 启动中，2 启动成功 */

        public MobileEmulatorLaunchState() { }
    }

    [Serializable]
    public class CloudGameDurationState
    {
        public String GameId { get; set; }

        public int State { get; set; }             /* 状态后台回传状态码：1-start；0-stop  */

        public CloudGameDurationState() { }
    }

    /// <summary>
    /// Mirrors CloudGameDurationState, but keyed by PkgName rather than GameId, with the same
    /// start/stop codes.
    /// </summary>
    [Serializable]
    public class MobileGameDurationState
    {
        public String PkgName { get; set; }

        public int State { get; set; }             /* 状态后台回传状态码：1-start；0-stop  */
        public MobileGameDurationState() { }
    }

    [Serializable]
    public class TencentSDKConnectInfo
    {
        public bool IsAdministrator { get; set; }             /* 是否链接TencentSDK成功 */

        public TencentSDKConnectInfo() { }
    }

    /* 安卓引擎状态状态变化带出的数据 */
    [Serializable]
    public class AndroidInstallEngineInfo
    {
        /// <summary>
        /// 0停止状态/初始状态、1启动中、2运行中、3销毁中、4 销毁完成、
        /// 5 卸载启动、6 卸载中、7 卸载完成、8暂停、9 取消、10镜像刷机包异常、11 镜像刷机包异常，重试失败，解压失败
        /// </summary>
        public AndroidInstallEngineState state { get; set; }

        public AndroidInstallEngineCode code { get; set; }

        public AndroidInstallEngineInfo() { }
    }

    /* 安卓引擎下载进度带出的数据 */
    [Serializable]
    public class AndroidDownloadEngineInfo
    {
        public double progress { get; set; }

        /// <summary>
        /// size is an int, so it cannot hold a value above int.MaxValue (2147483647). progress is a
        /// double alongside it.
        /// </summary>
        public int size { get; set; }

        public AndroidDownloadEngineType type { get; set; }

        public AndroidDownloadEngineInfo() { }
    }

    /* 安卓安装app带出的数据 */
    [Serializable]
    public class AndroidInstallAppInfo
    {
        /// <summary>
        /// code is a plain int kept next to message and the typed state. Only state has its values
        /// described above.
        /// </summary>
        public int code { get; set; }

        public String message { get; set; }

        public String package_name { get; set; }

        /// <summary>
        /// 2、初始化安装任务；1、安装中；3 暂停；4、取消中；
        /// 5、取消成功；6安装成功、9下载失败、10 安装失败、12安装版本一致、13静默安装、15传参错误、16安装超时、17 文件校验失败、18 下载超时、19 无网络
        /// </summary>
        public AndroidInstallAppState state { get; set; }

        public AndroidInstallAppInfo() { }
    }

    /* 安卓app卸载任务带出的数据 */
    [Serializable]
    public class UninstallAndroidAppInfo
    {
        /// <summary>
        /// 0 卸载成功、1 卸载中
        /// </summary>
        public AndroidUninstallAppState state { get; set; }

        /// <summary>
        /// Keeps the same code, package_name and message members as AndroidInstallAppInfo, but in a
        /// different order. Order does not matter to name-based binding.
        /// </summary>
        public int code { get; set; }

        public string package_name { get; set; }

        public string message { get; set; }

        public UninstallAndroidAppInfo() { }
    }

    /* 安卓模拟器启动反馈的数据 */
    [Serializable]
    public class AndroidEmulatorLaunchInfo
    {
        public AndroidEmulatorLaunchState launch_state { get; set; }

        public AndroidEmulatorLaunchInfo() { }
    }

    /* 云游戏引擎下载状态变化带出的数据 */
    [Serializable]
    public class CloudDownloadEngineInfo
    {
        /// <summary>
        /// percent is an int, unlike the double progress fields elsewhere. A value such as 42.7
        /// cannot be stored and would have to arrive as 42 or 43.
        /// </summary>
        public int percent { get; set; }

        /// <summary>
        /// 0 刚开始下载流程;100 下载完成 ;2101 下载数据校验失败 ;2102 下载超时;1100 安装启动;1101 安装成功;1102 安装失败 ,3100 网络异常 ;4100 启动游戏失败
        /// </summary>
        public CloudDownloadEngineState status { get; set; }

        public CloudDownloadEngineInfo() { }
    }

    /* 云游戏引擎安装状态变化带出的数据 */
    [Serializable]
    public class CloudInstallEngineInfo
    {
        public CloudInstallEngineState status { get; set; }

        public CloudInstallEngineInfo() { }
    }

    /* 云游戏状态变化带出的数据 */
    [Serializable]
    public class CloudEngineStateChangeInfo
    {
        /// <summary>
        /// Push: 云游戏进程状态变化；Hook: 云游戏-窗口状态变化
        /// </summary>
        public String type { get; set; }

        /// <summary>
        /// 状态为：STATE_HIDE时，表示取消，当前游戏引擎隐藏，发送隐藏成功通知 ，退出当前游戏；  状态为：STATE_READY时 ，准备完成，当前游戏引擎显示，  发送显示成功通知
        /// </summary>
        public String state { get; set; }

        public String gameid { get; set; }

        public String cs { get; set; }

        public CloudEngineStateChangeInfo() { }
    }

    /* 安卓app 状态变化带出的数据 */
    [Serializable]
    public class AndroidAppLifecycleInfo
    {
        /// <summary>
        /// pkg_name links a lifecycle change to an app by the same package key the request types
        /// use.
        /// </summary>
        public String pkg_name { get; set; }

        public AndroidAppLifecycleState app_lifecycle { get; set; }

        public AndroidAppLifecycleInfo() { }
    }

    /* 安装引擎信息 */
    [Serializable]
    public class InstalledEngineInfo
    {
        public String name { get; set; }

        /// <summary>
        /// type is an int here and in UpgradeEngineInfo. Its values are not interpreted in this
        /// file.
        /// </summary>
        public int type { get; set; }

        public String version { get; set; }

        public InstalledEngineInfo() { }
    }

    [Serializable]
    public class InstalledEngineListInfo
    {
        /// <summary>
        /// The list is not created by the constructor and may be null.
        /// </summary>
        public List<InstalledEngineInfo> list { get; set; }

        public InstalledEngineListInfo() { }
    }

    /* 升级引擎信息 */
    [Serializable]
    public class UpgradeEngineInfo
    {
        /// <summary>
        /// md5, url and version arrive as plain strings. Nothing here checks the hash or the
        /// address.
        /// </summary>
        public String md5 { get; set; }

        public String name { get; set; }

        /// <summary>
        /// Like AndroidDownloadEngineInfo.size, an int, so values above 2147483647 do not fit.
        /// </summary>
        public int size { get; set; }

        public int type { get; set; }

        public String url { get; set; }

        public String version { get; set; }

        public UpgradeEngineInfo() { }
    }

    /* 升级引擎信息 */
    [Serializable]
    public class UpgradeEngineListInfo
    {
        /// <summary>
        /// components lists the engine parts to upgrade, and the int fields beside it are passed
        /// through uninterpreted. The property names must match the payload keys exactly as spelled
        /// for name-based binding to fill them.
        /// </summary>
        public List<UpgradeEngineInfo> components { get; set; }

        public int policy_id { get; set; }

        public int slient_update { get; set; }

        public String update_desc { get; set; }

        public int update_type { get; set; }

        public String version { get; set; }

        public UpgradeEngineListInfo() { }
    }

    /* 安装应用额外的json信息 */
    [Serializable]
    public class InstalledAppJsonData
    {
        /// <summary>
        /// Unlike its neighbours, this type declares no constructor. It still gets the compiler's
        /// public parameterless one.
        /// </summary>
        public int parent_cate_id { get; set; }

        public bool silent_install { get; set; }
    }

    /* 安装应用信息 */
    [Serializable]
    public class InstalledAppInfo
    {
        public String engine_name { get; set; }

        public String file_path { get; set; }

        public String icon { get; set; }

        /// <summary>
        /// json_data stays a raw string here. Nothing in this file parses it.
        /// </summary>
        public String json_data { get; set; }

        public String md5 { get; set; }

        public String name { get; set; }

        public String pkg_name { get; set; }

        /// <summary>
        /// state is an int, not one of the state enums used by the Android info types.
        /// </summary>
        public int state { get; set; }

        /// <summary>
        /// version_code is a string, so "10" sorts before "9" in text order. Parse it before
        /// comparing versions numerically.
        /// </summary>
        public String version_code { get; set; }

        public String version_name { get; set; }

        public InstalledAppInfo() { }
    }

    /* 安装应用列表信息 */
    [Serializable]
    public class InstalledAppListInfo
    {
        public List<InstalledAppInfo> list { get; set; }

        public InstalledAppListInfo() { }
    }

    [Serializable]
    public class ReportInfo
    {
        /// <summary>
        /// Instances are shared by reference when Convertor copies report_info, so a change through
        /// one app info object is visible through the other.
        /// </summary>
        public String trace_id { get; set; }

        public String res_pos { get; set; }

        public ReportInfo() { }
    }

    [Serializable]
    public class AppInstallSilentState
    {
        /// <summary>
        /// A single flag, also found as silent_install inside InstalledAppJsonData.
        /// </summary>
        public bool silent_install { get; set; }

        public AppInstallSilentState() { }
    }

    /// <summary>
    /// Holds download figures as strings. For example, completedLength "50" and totalLength "200"
    /// must both be parsed to numbers before computing 25% done.
    /// </summary>
    [Serializable]
    public class AppDownloadNeedInfo
    {
        public String gid { get; set; }

        public String completedLength { get; set; }

        public String totalLength { get; set; }

        public String downloadSpeed { get; set; }

        public String errorCode { get; set; }

        public AppDownloadNeedInfo() { }
    }

    /// <summary>
    /// Has the same five string members as AppDownloadNeedInfo and serves as the result payload
    /// inside AppDownloadInfo.
    /// </summary>
    [Serializable]
    public class AppDownloadStatus
    {
        public string gid { get; set; }

        public string completedLength { get; set; }

        public string totalLength { get; set; }

        public string downloadSpeed { get; set; }

        public String errorCode { get; set; }

        public AppDownloadStatus() { }
    }

    /// <summary>
    /// id, jsonrpc and result follow the layout of a JSON-RPC response, with result deserialized
    /// into AppDownloadStatus.
    /// </summary>
    [Serializable]
    public class AppDownloadInfo
    {
        public string id { get; set; }

        public string jsonrpc { get; set; }

        public AppDownloadStatus result { get; set; }

        public AppDownloadInfo() { }
    }

    /// <summary>
    /// The native app record. Its tag, cover and break-window fields are string arrays, and it
    /// alone among the app records carries file_path and json_data.
    /// </summary>
    [Serializable]
    public class MobileAppInfo
    {
        public String cid { get; set; }

        public String pkg_name { get; set; }

        public String name { get; set; }

        public String version_name { get; set; }

        public String version_code { get; set; }

        public String md5 { get; set; }

        public String editor_intro { get; set; }

        public int app_id { get; set; }

        public string icon { get; set; }

        public int cate_id { get; set; }

        public string cate_name { get; set; }

        public int check_level { get; set; }

        /// <summary>
        /// Filled by Convertor from a comma-joined string, so each element is one piece between
        /// commas.
        /// </summary>
        public String[] tag_name { get; set; }

        public String apk_url { get; set; }

        public String ctype { get; set; }

        /// <summary>
        /// res_pos is an int here, while ReportInfo.res_pos is a string. Both can appear on the
        /// same object through report_info.
        /// </summary>
        public int res_pos { get; set; }

        public ReportInfo report_info { get; set; }

        public String engine_name { get; set; }

        public int parent_cate_id { get; set; }

        public String online { get; set; }

        public String status { get; set; }

        public String booking_count { get; set; }

        public String wx_app_id { get; set; }

        public String game_id { get; set; }

        public int game_type { get; set; }

        public String[] game_tag_name { get; set; }

        public String cloud_icon { get; set; }

        public String ichannel { get; set; }

        public String audited_video_url { get; set; }

        public String[] show_tag_name { get; set; }

        public String[] horizontal_cover { get; set; }

        public String[] vertical_cover { get; set; }

        public String[] horizontal_break_window { get; set; }

        public String[] vertical_break_window { get; set; }

        public string vertical_card_bg_color { get; set; }

        public string horizontal_card_bg_color { get; set; }

        public String content { get; set; }

        public String file_path { get; set; }

        public String json_data { get; set; }

        public MobileAppInfo() { }
    }

    /// <summary>
    /// The flat form of MobileAppInfo. Every list-like field is a single string, and file_path and
    /// json_data are absent.
    /// </summary>
    [Serializable]
    public class JSMobileAppInfo
    {
        public String cid { get; set; }

        public String pkg_name { get; set; }

        public String name { get; set; }

        public String version_name { get; set; }

        public String version_code { get; set; }

        public String md5 { get; set; }

        public String editor_intro { get; set; }

        public int app_id { get; set; }

        public string icon { get; set; }

        public int cate_id { get; set; }

        public string cate_name { get; set; }

        public int check_level { get; set; }

        /// <summary>
        /// A comma-joined string. Convertor splits it on ',' into MobileAppInfo.tag_name.
        /// </summary>
        public String tag_name { get; set; }

        public String apk_url { get; set; }

        public String ctype { get; set; }

        public int res_pos { get; set; }

        public ReportInfo report_info { get; set; }

        public String engine_name { get; set; }

        public int parent_cate_id { get; set; }

        public String online { get; set; }

        public String status { get; set; }

        public String booking_count { get; set; }

        public String wx_app_id { get; set; }

        public String game_id { get; set; }

        public int game_type { get; set; }

        public string game_tag_name { get; set; }

        public string cloud_icon { get; set; }

        public string ichannel { get; set; }

        public string audited_video_url { get; set; }

        public string show_tag_name { get; set; }

        public string horizontal_cover { get; set; }

        public string vertical_cover { get; set; }

        public string horizontal_break_window { get; set; }

        public string vertical_break_window { get; set; }

        public string vertical_card_bg_color { get; set; }

        public string horizontal_card_bg_color { get; set; }

        public String content { get; set; }

        public JSMobileAppInfo() { }
    }

    /// <summary>
    /// deep_link is the only launch extra carried.
    /// </summary>
    [Serializable]
    public class MobileAppLaunchExtraInfo
    {
        public string deep_link { get; set; }

        public MobileAppLaunchExtraInfo() { }
    }

    [Serializable]
    public class CloudAppReport
    {
        public string guid { get; set; }

        public string trace_id { get; set; }

        public string source_id { get; set; }

        public string platform { get; set; }

        public CloudAppReport() { }
    }

    /// <summary>
    /// check_update travels with the launch request through LaunchCloudAppRequest.AppInformation.
    /// </summary>
    [Serializable]
    public class CloudAppInfo
    {
        public String icon_url { get; set; }

        public String game_name { get; set; }

        public String channel_id { get; set; }

        public String pkg_name { get; set; }

        public bool check_update { get; set; }

        public CloudAppInfo() { }
    }

    /// <summary>
    /// Pausing needs only task_id and pkg_name.
    /// </summary>
    [Serializable]
    public class PauseDownloadAppInfo
    {
        public String task_id { get; set; }

        public String pkg_name { get; set; }

        public PauseDownloadAppInfo() { }
    }

    /// <summary>
    /// Resuming carries the full JSMobileAppInfo, which Convertor.ToNativeMobileAppInfo can turn
    /// into a MobileAppInfo.
    /// </summary>
    [Serializable]
    public class ResumeDownloadAppInfo
    {
        public String task_id { get; set; }

        public JSMobileAppInfo jsMobileAppInfo { get; set; }

        public ResumeDownloadAppInfo() { }
    }

    /// <summary>
    /// Combines a queue type, the app record and its task id into one waiting entry.
    /// </summary>
    [Serializable]
    public class DownloadWaitingTaskInfo
    {
        public DownloadQueueType downloadQueueType { get; set; }

        public MobileAppInfo mobileAppInfo { get; set; }

        public string taskId { get; set; }

        public DownloadWaitingTaskInfo() { }
    }

    /// <summary>
    /// runningTask holds a live Task&lt;bool&gt;, so this entry describes in-process work rather
    /// than plain data. This is why System.Threading.Tasks is imported.
    /// </summary>
    [Serializable]
    public class DownloadingAppTaskInfo
    {
        public string pkgName { get; set; }

        public Task<bool> runningTask { get; set; }

        public DownloadingAppTaskInfo() { }
    }

    /// <summary>
    /// Holds the same status, progress and version fields as AppInstallStatusInfo, minus the
    /// package name.
    /// </summary>
    [Serializable]
    public class InstallingAppTaskInfo
    {
        public string taskId { get; set; }

        public MobileAppInstallQueryStatus mobileAppInstallQueryStatus { get; set; }

        public double progress { get; set; }

        public string version_code { get; set; }

        public string version_name { get; set; }

        public InstallingAppTaskInfo() { }
    }

    /// <summary>
    /// Spells its task member taskID, while InstallingAppTaskInfo uses taskId. Payload keys must
    /// match each spelling exactly.
    /// </summary>
    [Serializable]
    public class AppInstallStatusInfo
    {
        public string pkgName { get; set; }

        public string taskID { get; set; }

        public MobileAppInstallQueryStatus installStatus { get; set; }

        public double progress { get; set; }

        public string version_code { get; set; }

        public string version_name { get; set; }

        public AppInstallStatusInfo() { }
    }

    /// <summary>
    /// All four members are strings, including GameStoreUpgradeEngineFeatureEnabled. A flag value
    /// arrives as text and must be parsed before use as a bool.
    /// </summary>
    [Serializable]
    public class SdkAgentLaunchArgs
    {
        public string LogPath { get; set; }

        public string PublisherCacheFolder { get; set; }

        public string GameStoreUpgradeEngineFeatureEnabled { get; set; }
        
        public string TencentStoreExePath { get; set; }

        public SdkAgentLaunchArgs() { }
    }

    [Serializable]
    public static class Convertor
    {
        /// <summary>
        /// Builds a new MobileAppInfo by copying each scalar field one-to-one and splitting the
        /// seven comma-joined string fields into arrays. Each of those seven fields must be
        /// non-null, because Split is called on it directly and a null throws
        /// NullReferenceException.
        /// </summary>
        public static MobileAppInfo ToNativeMobileAppInfo(JSMobileAppInfo jsMobileAppInfo)
        {
            MobileAppInfo mobileAppInfo = new MobileAppInfo();
            mobileAppInfo.cid = jsMobileAppInfo.cid;
            mobileAppInfo.pkg_name = jsMobileAppInfo.pkg_name;
            mobileAppInfo.name = jsMobileAppInfo.name;
            mobileAppInfo.version_name = jsMobileAppInfo.version_name;
            mobileAppInfo.version_code = jsMobileAppInfo.version_code;
            mobileAppInfo.md5 = jsMobileAppInfo.md5;
            mobileAppInfo.editor_intro = jsMobileAppInfo.editor_intro;
            mobileAppInfo.app_id = jsMobileAppInfo.app_id;
            mobileAppInfo.icon = jsMobileAppInfo.icon;
            mobileAppInfo.cate_id = jsMobileAppInfo.cate_id;
            mobileAppInfo.cate_name = jsMobileAppInfo.cate_name;
            mobileAppInfo.check_level = jsMobileAppInfo.check_level;
            // Split(',') keeps empty entries. For example, "a,b" gives ["a","b"], "a,,b" gives
            // ["a","","b"], and "" gives a one-element array holding "".
            mobileAppInfo.tag_name = jsMobileAppInfo.tag_name.Split(',');
            mobileAppInfo.apk_url = jsMobileAppInfo.apk_url;
            mobileAppInfo.ctype = jsMobileAppInfo.ctype;
            mobileAppInfo.res_pos = jsMobileAppInfo.res_pos;
            // Copies the reference, not the contents, so both objects share the same ReportInfo
            // instance.
            mobileAppInfo.report_info = jsMobileAppInfo.report_info;
            mobileAppInfo.engine_name = jsMobileAppInfo.engine_name;
            mobileAppInfo.parent_cate_id = jsMobileAppInfo.parent_cate_id;
            mobileAppInfo.online = jsMobileAppInfo.online;
            mobileAppInfo.status = jsMobileAppInfo.status;
            mobileAppInfo.booking_count = jsMobileAppInfo.booking_count;
            mobileAppInfo.wx_app_id = jsMobileAppInfo.wx_app_id;
            mobileAppInfo.game_id = jsMobileAppInfo.game_id;
            mobileAppInfo.game_type = jsMobileAppInfo.game_type;
            mobileAppInfo.game_tag_name = jsMobileAppInfo.game_tag_name.Split(',');
            mobileAppInfo.cloud_icon = jsMobileAppInfo.cloud_icon;
            mobileAppInfo.ichannel = jsMobileAppInfo.ichannel;
            mobileAppInfo.audited_video_url = jsMobileAppInfo.audited_video_url;
            // The same comma splitting applies here and to the four cover and break-window fields
            // below. A value with no commas becomes a one-element array.
            mobileAppInfo.show_tag_name = jsMobileAppInfo.show_tag_name.Split(',');
            mobileAppInfo.horizontal_cover = jsMobileAppInfo.horizontal_cover.Split(',');
            mobileAppInfo.vertical_cover = jsMobileAppInfo.vertical_cover.Split(',');
            mobileAppInfo.horizontal_break_window = jsMobileAppInfo.horizontal_break_window.Split(',');
            mobileAppInfo.vertical_break_window = jsMobileAppInfo.vertical_break_window.Split(',');
            mobileAppInfo.vertical_card_bg_color = jsMobileAppInfo.vertical_card_bg_color;
            mobileAppInfo.horizontal_card_bg_color = jsMobileAppInfo.horizontal_card_bg_color;
            mobileAppInfo.content = jsMobileAppInfo.content;
            // file_path and json_data have no source in JSMobileAppInfo, so they stay null on the
            // returned object.
            return mobileAppInfo;
        }
    }

    [Serializable]
    public class ScreenviewHitInfo
    {
        /// <summary>
        /// 描述当前窗口的名称，不超过 20 个英文字符或 100 个中文字符
        /// </summary>
        public string CD { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string CD19 { get; set; }

        public ScreenviewHitInfo() { }
    }

    /// <summary>
    /// EventValue is a long, while the category, action and label are free-text strings.
    /// </summary>
    [Serializable]
    public class EventHitsInfo
    {
        /// <summary>
        /// 事件类别
        /// </summary>
        public string EventCategory { get; set; }

        /// <summary>
        /// 事件操作
        /// </summary>
        public string EventAction { get; set; }

        /// <summary>
        /// 事件标签
        /// </summary>
        public string EventLabel { get; set; }

        /// <summary>
        /// 表示相应事件发生时相关的数值，需要进行相关的统计和分析
        /// </summary>
        public long EventValue { get; set; }

        public EventHitsInfo() { }
    }
}
