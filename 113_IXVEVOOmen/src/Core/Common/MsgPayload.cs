using System;

namespace IXVEVO.Omen.Core.Common
{
    /// <summary>
    /// One window message as the hook saw it: the message id, its wParam and the message data
    /// (lParam, or what a payload handler made of it).
    /// </summary>
    public struct MsgPayload
    {
        public int Msg;
        public IntPtr Flags;
        public object Object;
    }
}
