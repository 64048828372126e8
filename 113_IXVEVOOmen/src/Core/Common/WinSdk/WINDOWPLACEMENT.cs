/*
 * Window placement record: length, flags, show command, minimized and maximized positions, and the
 * normal-position rectangle.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
    public struct WINDOWPLACEMENT
    {
        public int length;

        public int flags;

        public int showCmd;

        public POINT ptMinPosition;

        public POINT ptMaxPosition;

        public RECT rcNormalPosition;
    }
}
