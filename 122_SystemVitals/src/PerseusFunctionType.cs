namespace SystemVitals
{
    /// <summary>
    /// Function codes of the messages between this widget and the overlay helper (169 OverlayHelper):
    /// the helper sends the FPS as 1 and takes 3 / 4 to start / stop sending it to System Vitals.
    /// </summary>
    public enum PerseusFunctionType
    {
        Get_FPS_Msg = 1,
        Register_Monitoring_FPS = 3,
        UnRegister_Monitoring_FPS = 4
    }
}
