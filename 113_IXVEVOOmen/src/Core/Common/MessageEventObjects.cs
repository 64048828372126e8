using IXVEVO.Omen.Core.Common.MessageHook.Enums;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// Base of the events republished from window messages and input hooks.
    /// </summary>
    public class MessageEventObject
    {
        public MsgPayload Payload;
    }

    public class PowerEventObject : MessageEventObject
    {
    }

    public class UserSessionChangeEventObject : MessageEventObject
    {
    }

    public class UserLogOffEventObject : MessageEventObject
    {
    }

    public class TimeChangeEventObject : MessageEventObject
    {
    }

    public class SettingChangeEventObject : MessageEventObject
    {
    }

    /// <summary>
    /// Payload.Object holds the DEV_BROADCAST_DEVICEINTERFACE of the message.
    /// </summary>
    public class DeviceChangeEventObject : MessageEventObject
    {
        public DeviceType Type { get; set; }
        public string Pid { get; set; }
        public string Vid { get; set; }
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// Payload.Object holds a KeyboardHookEventArgs.
    /// </summary>
    public class KeyDownEventObject : MessageEventObject
    {
    }

    public class KeyUpEventObject : MessageEventObject
    {
    }

    /// <summary>
    /// Payload.Object holds a System.Windows.Forms.MouseEventArgs.
    /// </summary>
    public class MouseDownEventObject : MessageEventObject
    {
    }

    public class MouseUpEventObject : MessageEventObject
    {
    }

    public class MouseClickEventObject : MessageEventObject
    {
    }

    public class MouseDoubleClickEventObject : MessageEventObject
    {
    }

    public class MouseWheelEventObject : MessageEventObject
    {
    }

    public class MouseMoveEventObject : MessageEventObject
    {
    }
}
