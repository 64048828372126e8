/*
 * Hosts the chassis lighting module inside the background service. Initial starts a named pipe
 * server with ReceiveMsg as its message handler and then restores the saved lighting. UserUnlock
 * restores the saved lighting again, and Dispose shuts the pipe down.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.Background.DragonChassisLighting;

public class Entry : BaseEntry
{
    public static PipeServerV2 pipeserver;
    /// <summary>
    /// These are the FuncType values that ReceiveMsg acts on.
    /// </summary>
    private const int TypeSetcolor = 1;
    private const int TypeStoploop = 2;
    public override bool Initial()
    {
        pipeserver = new PipeServerV2("IXVEVO.Omen.Background.DragonChassisLighting", ReceiveMsg, null, false, 3);
        pipeserver.StartServer();
        ChassisLightingControl.InitArr();
        this.LogInfo("DragonChassisLighting: Initial", "Initial");
        return true;
    }

    public void ReceiveMsg(object msg)
    {
        PerseusRevMsg perseusRevMsg = (PerseusRevMsg)msg;
        int FuncType = perseusRevMsg.FuncType;
        switch (FuncType)
        {
            case TypeSetcolor:
                // The colour arrays are passed straight to the firmware without GetColorCmd
                // wrapping, so each one must already be a complete command.
                LoopColorData colorData = (LoopColorData)perseusRevMsg.SendParameter;
                ChassisLightingControl.SetColorLoop(colorData.colorDataList, colorData.duration);
                break;

            case TypeStoploop:
                ChassisLightingControl.StopColorLoop();
                break;

            // Any other FuncType is ignored.
            default:
                break;
        }
    }

    public override void UserUnlock()
    {
        // The registry settings are read again and the saved lighting is reapplied after the user
        // unlocks.
        ChassisLightingControl.InitArr();
    }

    public override bool Dispose()
    {
        pipeserver.Dispose();
        pipeserver = null;
        return true;
    }
}
