/*
 * Event arguments for an on/off switch; the state is set once in the constructor and is read-only.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    using System;

    /// <summary>
    /// On/Off event object
    /// </summary>
    public sealed class ToggleSwitchStateArgs : EventArgs
    {
        public bool On { get; }

        public ToggleSwitchStateArgs(bool isOn)
        {
            this.On = isOn;
        }
    }
}
