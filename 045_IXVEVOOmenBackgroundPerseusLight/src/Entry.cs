/*
 * Runs the background lighting component: it opens a named pipe server whose messages start or
 * stop a chassis color loop, and it restores the saved lighting when it initialises and again on
 * user unlock. Dispose shuts the pipe server down and clears the shared static reference.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
namespace IXVEVO.Omen.Background.PerseusLighting
{
    public class Entry : BaseEntry
    {
        public static PipeServerV2 pipeserver;
        private const int TypeSetcolor = 1;
        private const int TypeStoploop = 2;
        public override bool Initial()
        {
            pipeserver = new PipeServerV2("IXVEVO.Omen.Background.PerseusLighting", ReceiveMsg);
            pipeserver.StartServer();
            PerseusLightingControl.InitArr();
            this.LogInfo("PerseusLighting: Initial");
            return true;
        }

        /// <summary>
        /// Each message is cast to PerseusRevMsg. Function type 1 carries a LoopColorData whose
        /// colour list and duration start a new loop, type 2 stops the running loop, and any other
        /// type is ignored.
        /// </summary>
        public void ReceiveMsg(object msg)
        {
            PerseusRevMsg revMsg = (PerseusRevMsg)msg;
            switch (revMsg.FuncType)
            {
                case TypeSetcolor:
                    {
                        LoopColorData colordata = (LoopColorData)revMsg.SendParameter;
                        PerseusLightingControl.SetColorLoop(colordata.colorDataList, colordata.duration);
                    }
                    break;
                case TypeStoploop:
                    PerseusLightingControl.StopColorLoop();
                    break;
                default:
                    break;
            }
        }
        public override void UserUnlock()
        {
            // Rereads the registry and reapplies the saved mode, so the lighting state is restored
            // after an unlock.
            PerseusLightingControl.InitArr();
        }
        public override bool Dispose()
        {
            pipeserver.Dispose();
            pipeserver = null;
            return true;
        }
    }
}
