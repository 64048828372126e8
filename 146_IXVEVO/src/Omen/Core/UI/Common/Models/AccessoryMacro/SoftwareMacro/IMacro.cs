/*
 * A macro that can be run, with an alwaysSendVKey flag that defaults to false, and a read-only
 * event-code tag.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro
{
    public interface IMacro
    {
        void run(bool alwaysSendVKey = false);
        string EventCodeTag { get; }
    }
}
