namespace SystemCleanerLib.TweaksOptimizer
{
    /// <summary>
    /// Values count from zero in declared order, so reordering changes later numbers.
    /// </summary>
    public enum DesktopMenuType
    {
        ForegroundLockTimeout,
        MinAnimate,
        ListviewAlphaSelect,
        TaskbarAnimations,
        AutoRestartShell,
        MenuShowDelay,
        // Names the optimizer screens (159 SystemOptimizerModule) use as item ids.
        MenuAnimation,
        MenuFade,
        MenuHover,
        WindowTransparency,
    }
}
