namespace IXVEVO.Omen.Core.Common.WinSdk
{
    /// <summary>
    /// Window message numbers (WM_*) the shell window handles in its WndProc, with the hit-test
    /// result HTCAPTION and the WM_SYSCOMMAND command SC_CLOSE it compares against.
    /// </summary>
    public enum WindowsMessage
    {
        HTCAPTION = 0x0002,
        WM_MOVE = 0x0003,
        WM_SIZE = 0x0005,
        WM_COPYDATA = 0x004A,
        WM_NCHITTEST = 0x0084,
        WM_NCLBUTTONDOWN = 0x00A1,
        WM_SYSCOMMAND = 0x0112,
        WM_ENTERSIZEMOVE = 0x0231,
        WM_EXITSIZEMOVE = 0x0232,
        SC_CLOSE = 0xF060
    }
}
