/*
 * Adapts the store updater's ILog interface to the shared logging extensions. The object overloads
 * format the value with ToString and forward to the string overloads. Error, Info and Warn write
 * through LogError, LogInfo and LogWarn, while the Debug and Fatal string overloads are empty, so
 * those levels produce no output.
 */
using IXVEVO.Omen.StoreUpdater;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;

public class Log : ILog
{
    public void Error(object value)
    {
        Error(value.ToString());
    }

    public void Error(string message)
    {
        this.LogError(message);
    }

    public void Info(object value)
    {
        Info(value.ToString());
    }

    public void Info(string message)
    {
        this.LogInfo(message);
    }

    public void Warn(object value)
    {
        Warn(value.ToString());
    }

    public void Warn(string message)
    {
        this.LogWarn(message);
    }

    public void Debug(object value)
    {
        Debug(value.ToString());
    }

    public void Debug(string message)
    {
    }

    public void Fatal(object value)
    {
        Fatal(value.ToString());
    }

    public void Fatal(string message)
    {
    }
}
