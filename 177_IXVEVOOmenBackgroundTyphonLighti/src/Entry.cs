/*
 * Owns one lighting controller and a named pipe server. Initial builds the controller, applies the
 * saved lighting, then opens the pipe, whose messages either reapply the lighting or stop the
 * effect threads. Session lock, unlock and Dispose are passed on to the controller.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Background.TyphonLightingBg
{
    public class Entry : BaseEntry
    {
        private enum PipeFunctionType
        {
            ResetLighting,
            StopThreadLighting
        }

        private PipeServerV2 pipeserver = null;
        private TyphonLightingControl lightingControl;
        public override bool Initial()
        {
            lightingControl = new TyphonLightingControl();
            // The lighting is applied before the server starts, so ReceiveMsg always finds a
            // controller.
            lightingControl.ResetLighting();
            pipeserver = new PipeServerV2(@"IXVEVO.Omen.Background.TyphonLightingBg", ReceiveMsg);
            pipeserver.StartServer();
            return true;
        }

        public override void UserLock()
        {
            // Clearing the flag makes the next reset in system-vitals mode turn the lights off
            // before restarting the monitor thread.
            lightingControl.IsSystemVitalsStart = false;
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
            var msg2 = msg as PerseusRevMsg;
            // SendParameter holds the enum value as an int: 0 reapplies the saved mode and 1 stops
            // both effect threads. Other values do nothing.
            switch ((PipeFunctionType)(int)msg2.SendParameter)
            {
                case PipeFunctionType.ResetLighting:
                    lightingControl.ResetLighting();
                    break;
                case PipeFunctionType.StopThreadLighting:
                    lightingControl.IsSystemVitalsStart = false;
                    lightingControl.StopSystemVitalsThread();
                    lightingControl.StopAudioPulseThread();
                    break;
            }
        }
    }
}
