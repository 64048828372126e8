namespace IXVEVO.Omen.BridaRia.Enums
{
    /// <summary>
    /// Which PC's USB-C upstream port the monitor's mouse port is given to (GLSetMouseLocate):
    /// C1 is the host side, C2 the other side.
    /// </summary>
    public enum MouseLocates
    {
        MOUSE_LOCATE_C1 = 1,
        MOUSE_LOCATE_C2 = 2
    }
}
