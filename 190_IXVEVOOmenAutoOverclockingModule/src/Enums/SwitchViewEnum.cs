namespace IXVEVO.Omen.AutoOverclockingModule.Enums
{
    /// <summary>
    /// Stress running is interrupted and switch the view by module navigate to or machine restarted
    /// </summary>
    public enum SwitchViewEnum
    {
        /// <summary>
        /// Tells why a stress run stopped: the module was navigated to, or the machine restarted
        /// for a benchmark.
        /// </summary>
        ModuleNavigateTo,
        BenchmarkReboot
    }
}
