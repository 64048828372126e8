using System;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.Common
{
    public class KeyboardHookEventArgs : EventArgs
    {
        public KeyboardHookEventArgs(int vkCode)
        {
            VKCode = vkCode;
            Key = KeyInterop.KeyFromVirtualKey(vkCode);
        }

        public int VKCode { get; }
        public Key Key { get; }
        public uint ScanCode { get; set; }
        public int Time { get; set; }
    }
}
