namespace IXVEVO.Omen.BridaRia
{
    /// <summary>
    /// Win32 virtual-key codes of the modifier keys that the keyboard hook reads with GetKeyState.
    /// </summary>
    public static class KeyInterceptor
    {
        public enum VirtualKeyStates
        {
            VK_LCONTROL = 0xA2,
            VK_RCONTROL = 0xA3,
            VK_LMENU = 0xA4,
            VK_RMENU = 0xA5
        }
    }
}
