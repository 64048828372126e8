namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public static class AppEnums
    {
        /// <summary>
        /// Session change codes carried in the WM_WTSSESSION_CHANGE wParam.
        /// </summary>
        public enum SessionStatus : uint
        {
            SessionLock = 0x7,
            SessionUnlock = 0x8
        }
    }
}
