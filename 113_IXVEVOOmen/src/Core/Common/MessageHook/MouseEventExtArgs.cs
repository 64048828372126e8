using System.Windows.Forms;

namespace IXVEVO.Omen.Core.Common.MessageHook
{
    /// <summary>
    /// Mouse event of the low-level hook together with the event's time stamp in milliseconds.
    /// </summary>
    public class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons button, int clicks, int x, int y, int delta, int time)
            : base(button, clicks, x, y, delta)
        {
            Time = time;
        }

        public int Time { get; }
    }
}
