using System;

namespace OMENOverlay.Utilities
{
    /// <summary>
    /// Carries the pointer position and which button message (left or right down) fired; the
    /// overlay helper (169 OverlayHelper, same class) sends it as JSON with message type 2.
    /// </summary>
    public class NewMouseMessageEventArgs : EventArgs
    {
        public Point Position { get; private set; }
        public MouseMessage MessageType { get; private set; }

        public NewMouseMessageEventArgs(Point position, MouseMessage msg)
        {
            this.Position = position;
            this.MessageType = msg;
        }
    }
}
