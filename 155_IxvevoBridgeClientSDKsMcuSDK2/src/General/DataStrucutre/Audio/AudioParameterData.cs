/*
 * Audio setting flags: mic beep and ENC default on, EQControlByOCC defaults off.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio
{
    public class AudioParameterData
    {
        public bool EnableMicBeep = true;
        public bool EQControlByOCC = false;
        public bool ENC = true;
    }
}
