/*
 * Runs a background lighting service that resets lighting at start and on user unlock and takes
 * commands over a named pipe. Initial creates the lighting control before starting the pipe
 * server. ReceiveMsg turns each message's parameter into a command. Dispose releases the control
 * and then the server.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Background.TracerLightingBg
{
    public class Entry : BaseEntry
    {
        private enum PipeFunctionType
        {
            ResetLighting,
            StopThreadLighting
        }

        private PipeServerV2 pipeserver { get; set; }

        private TracerLightingControl lightingControl { get; set; }
        public override bool Initial()
        {
            // The control is created and reset before the server starts, because ReceiveMsg uses
            // it as soon as messages can arrive.
            lightingControl = new TracerLightingControl();
            lightingControl.ResetLighting();
            pipeserver = new PipeServerV2("IXVEVO.Omen.Background.TracerLightingBg", new PipeServer.ReceiveMsg(ReceiveMsg), (ISerializer)null, false, 3);
            pipeserver.StartServer();

            return true;
        }
        public override void UserUnlock()
        {
            lightingControl.ResetLighting();
        }
        public override bool Dispose()
        {
            lightingControl.Dispose();
            pipeserver.Dispose();
            pipeserver = null;
            return true;
        }


        private void ReceiveMsg(object msg)
        {
            var fMsg = msg as PerseusRevMsg;
            // The parameter is cast by declaration order: 0 resets lighting and 1 stops both
            // worker threads. Other values reach the default branch and are ignored.
            Entry.PipeFunctionType globalFomemode = (PipeFunctionType)fMsg.SendParameter;

            switch (globalFomemode)
            {
                case PipeFunctionType.ResetLighting:
                    lightingControl.ResetLighting();
                    break;
                case PipeFunctionType.StopThreadLighting:
                    lightingControl.StopSystemVitalsThread();
                    lightingControl.StopAudioPulseThread();
                    break;
                default: break;
            }
        }

    }
}
