namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Performance (thermal policy) mode; the value is the mode byte sent to the BIOS. Default,
    /// Performance and Cool follow the BIOS thermal profiles (0x00, 0x01, 0x02); on policy V1
    /// the levels L2 (0x30), L7 (0x31) and L4 (0x50) are sent instead. Core and PERFORMANCE are
    /// the performance bit used as a mask by the desktop and V2 screens.
    /// </summary>
    public enum PerformanceMode
    {
        Default = 0x00,
        DEFAULT = Default,
        LEGACY_DEFAULT = Default,
        Balanced = Default,
        Performance = 0x01,
        PERFORMANCE = Performance,
        Core = Performance,
        Cool = 0x02,
        Quiet = 0x03,
        Extreme = 0x04,
        X = Extreme,
        ExtremePerformance = Extreme,
        Eco = 0x05,
        ECO = Eco,
        PERFORMANCE2 = 0x06,
        CoolSound = 0x07,
        Unleashed = 0x08,
        Unleash = Unleashed,
        UltraPerformance = 0x09,
        System = 0x10,
        GamingRace = 0x11,
        GamingRaceRestrict = 0x12,
        GamingRaceShift = 0x13,
        GamingRaceShiftPro = 0x14,
        GamingRaceShiftPro45 = 0x15,
        GamingRaceShiftVid = 0x16,
        GamingRaceShiftVid30 = 0x17,
        GamingRaceShiftVid35 = 0x18,
        L0 = 0x20,
        L1 = 0x21,
        L2 = 0x30,
        L3 = 0x23,
        L4 = 0x50,
        L7 = 0x31,
        // Desktop power modes and vendor (Edf/Pm/As) laptop modes the games service groups into
        // its report buckets; no file gives their BIOS bytes, so they take unused values.
        PeakPerformance = 0x40,
        PeakPerformanceNoECpl = 0x41,
        PeakPerformanceManual = 0x42,
        PeakPerformanceManualNoECpl = 0x43,
        DefautNoECPL = 0x44,
        DefautManual = 0x45,
        DefautManualNoECPL = 0x46,
        Battery = 0x47,
        BatteryWeakECPL = 0x48,
        CoolComfort = 0x60,
        EdfEntertainment = 0x61,
        EdfPerformance = 0x62,
        EdfPowerSaving = 0x63,
        PmEntertainment = 0x64,
        PmPerformance = 0x65,
        PmPowerSaving = 0x66,
        AsPerformance = 0x67,
        AsPowerSaving = 0x68,
        Unknown = 0xFF
    }
}
