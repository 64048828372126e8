/*
 * Defines plain data classes for the IPC messages: an IPCMessage envelope that pairs an
 * IPCMessageType with text, plus one class per request, response, state or progress message. The
 * classes only hold data. GameStoreBridge reads their fields and names its outgoing page messages
 * after the payload class, so renaming a class changes the type string the page receives.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
[Serializable]
public class IPCMessage
{
    public IPCMessageType Id { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// Formats as [Id, "Text"], e.g. [IsMobileEngineInstalledRequest, ""] for empty text; quotes
    /// inside Text are not escaped.
    /// </summary>
    public override string ToString()
    {
        return $"[{Id}, \"{Text}\"]";
    }
}

#region Engine 
/// <summary>
/// Has no fields; the bridge sends this request as an IPCMessageType with an empty text body.
/// </summary>
[Serializable]
public class IsMobileEngineInstalledRequest
{
}

[Serializable]
public class IsMobileEngineInstalledResponse
{
    public bool IsInstalled { get; set; }
    public bool IsNeedUpgrade { get; set; }
    public string ErrorMsg { get; set; }
}

/// <summary>
/// The bridge sends State to the page as text, and for the value 5 it also publishes a progress of
/// 100.
/// </summary>
[Serializable]
public class InstallMobileEngineState
{
    public int State { get; set; }
}
/// <summary>
/// Progress is sent to the page as text and also republished on MobileEngineDownloadProgressEvent.
/// </summary>
[Serializable]
public class DownloadMobileEngineProgress
{
    public double Progress { get; set; }
}

/// <summary>
/// Only IsSuccessed reaches the page, as "True" or "False"; the text handler drops ErrorMsg.
/// </summary>
[Serializable]
public class InstallMobileEngineResponse
{
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

/// <summary>
/// One entry of the status list; Type and Status are plain ints with no enum here.
/// </summary>
[Serializable]
public class QueryEngineDownloadInstallStatus
{
    public int Type { get; set; }
    public int Status { get; set; }
    public string PkgName { get; set; }
}

[Serializable]
public class QueryEngineDownloadInstallStatusResponse
{
    public List<QueryEngineDownloadInstallStatus> EngineDownloadInstallList { get; set; }
}
#endregion

[Serializable]
public class IsNeedUpdateMobileEngineRequest
{
}

[Serializable]
public class IsNeedUpdateMobileEngineResponse
{
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

#region Mobile app
[Serializable]
public class DownloadAppRequest
{
    public MobileAppInfo AppInformation { get; set; }
}
[Serializable]
public class DownloadAppResponse
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}
/// <summary>
/// Has the same fields as DownloadAppResponse but stays a separate class, because the bridge names
/// each page message after the payload class.
/// </summary>
[Serializable]
public class DownloadAppTaskResponse
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

[Serializable]
public class PauseDownloadAppRequest
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
}
/// <summary>
/// The bridge republishes PkgName from this response on MobileGameDownloadPauseOrCancelEvent before
/// forwarding the response.
/// </summary>
[Serializable]
public class PauseDownloadAppResponse
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}
/// <summary>
/// Has the same fields as the response, but as a separate class it is sent to the page under its
/// own type name.
/// </summary>
[Serializable]
public class PauseDownloadAppComplete
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

/// <summary>
/// Unlike the pause and cancel requests, resume carries the full app info instead of a package
/// name.
/// </summary>
[Serializable]
public class ResumeDownloadAppRequest
{
    public string TaskId { get; set; }
    public MobileAppInfo AppInformation { get; set; }
}
[Serializable]
public class ResumeDownloadAppResponse
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

[Serializable]
public class ResumeDownloadAppComplete
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

[Serializable]
public class CancelDownloadAppRequest
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
}
/// <summary>
/// Like PauseDownloadAppResponse, its PkgName is republished on the shared pause-or-cancel event.
/// </summary>
[Serializable]
public class CancelDownloadAppResponse
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}
[Serializable]
public class CancelDownloadAppComplete
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}
/// <summary>
/// Has no TaskId or IsSuccessed, only the package name and an error message.
/// </summary>
[Serializable]
public class WaitingDownloadAppResponse
{
    public string PkgName { get; set; }
    public string ErrorMsg { get; set; }
}
/// <summary>
/// Progress is a double and is paired with both TaskId and PkgName.
/// </summary>
[Serializable]
public class DownloadAppProgress
{
    public string TaskId { get; set; }
    public string PkgName { get; set; }
    public double Progress { get; set; }
}

[Serializable]
public class InstallAppRequest
{
    public MobileAppInfo AppInformation { get; set; }
}
[Serializable]
public class InstallAppResponse
{
    public string PkgName { get; set; }
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}

/// <summary>
/// State is a raw int with no enum in this file.
/// </summary>
[Serializable]
public class InstallAppState
{
    public string PkgName { get; set; }
    public int State { get; set; }
}

[Serializable]
public class UnInstallAppRequest
{
    public string PkgName { get; set; }
}
/// <summary>
/// Same shape as InstallAppState, for uninstalls.
/// </summary>
[Serializable]
public class UnInstallAppState
{
    public string PkgName { get; set; }
    public int State { get; set; }
}
/// <summary>
/// Has no PkgName; the bridge sends only IsSuccessed to the page, as "True" or "False".
/// </summary>
[Serializable]
public class UnInstallAppResponse
{
    public bool IsSuccessed { get; set; }
    public string ErrorMsg { get; set; }
}
#endregion
