/*
 * Provides thin P/Invoke wrappers over user32 to read and change the screen-saver enabled flag and
 * timeout at runtime, and to start the screen saver at once. The setters pass
 * SPIF_SENDWININICHANGE so running windows are notified of the change, while the getters pass no
 * flags. The return values of the native calls are discarded, so a failed get shows up only as the
 * default false or 0.
 */
namespace IXVEVO.Omen.CommonData
{
    using System;
    using System.Runtime.InteropServices;

    public class ScreenSaverNative
    {
        private const Int32 SPI_GETSCREENSAVERACTIVE = 0x0010;
        private const Int32 SPI_SETSCREENSAVERACTIVE = 0x0011;

        private const Int32 SPI_GETSCREENSAVERTIMEOUT = 0x000E;
        private const Int32 SPI_SETSCREENSAVERTIMEOUT = 0x000F;

        /// <summary>
        /// SPIF_UPDATEINIFILE is not used with this flag, so changes apply to the current session
        /// but are not written to the user profile.
        /// </summary>
        private const Int32 SPIF_SENDWININICHANGE = 0x0002;

        private const Int32 HWND_BROADCAST = 0xffff;
        private const UInt32 WM_SYSCOMMAND = 0x0112;
        private const UInt32 SC_SCREENSAVE = 0xF140;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(Int32 uAction, Int32 uParam, ref Int32 lpvParam, Int32 flags);

        /// <summary>
        /// The Boolean overload receives the result of SPI_GETSCREENSAVERACTIVE. The Int32 overload
        /// serves the timeout getter and both setters; for the setters lpvParam is only a dummy.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SystemParametersInfo(Int32 uAction, Int32 uParam, ref Boolean lpvParam, Int32 flags);

        [DllImport("User32.dll")]
        public static extern Int32 SendMessage(System.IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);

        public static Boolean GetScreenSaverActive()
        {
            Boolean mActive = false;
            SystemParametersInfo(SPI_GETSCREENSAVERACTIVE, 0, ref mActive, 0);
            return mActive;
        }

        public static void SetScreenSaverActive(Int32 Active)
        {
            Int32 returnvalue = 0;
            // The new state is passed in uParam, where a non-zero value enables the screen saver;
            // the timeout setter likewise passes seconds in uParam.
            SystemParametersInfo(SPI_SETSCREENSAVERACTIVE, Active, ref returnvalue, SPIF_SENDWININICHANGE);
        }

        public static Int32 GetScreenSaverTimeout()
        {
            Int32 mTimeout = 0;
            SystemParametersInfo(SPI_GETSCREENSAVERTIMEOUT, 0, ref mTimeout, 0);
            return mTimeout;
        }

        public static void SetScreenSaverTimeout(Int32 Value)
        {
            Int32 returnvalue = 0;
            SystemParametersInfo(SPI_SETSCREENSAVERTIMEOUT, Value, ref returnvalue, SPIF_SENDWININICHANGE);
        }

        public static void LaunchScreenSaver()
        {
            // Sending to HWND_BROADCAST blocks until every top-level window has processed the
            // message.
            SendMessage(new IntPtr(HWND_BROADCAST), WM_SYSCOMMAND, SC_SCREENSAVE, 0);
        }
    }
}
