/*
 * Enum whose member names spell Windows service short names exactly, including their lower-case
 * forms, so a member's name text can be used as the service name.
 */
namespace GameBoosterLib.WindowsService
{
    public enum AdvancedServiceList
    {
        AppReadiness,
        BTAGService,
        BthAvctpSvc,
        CDPSvc,
        ClipSvc,
        DeviceAssociationService,
        bthserv,
        DeviceInstall,
        dmwappushservice,
        DsmSvc,
        DusmSvc,
        LanmanServer,
        LanmanWorkstation,
        lfsvc,
        LicenseManager,
        RasMan,
        SSDPSRV,
        Themes,
        TokenBroker,
        wlidsvc,
        WpnService,

        /// <summary>
        /// These three are set apart from the rest by a blank line.
        /// </summary>
        cbdhsvc,
        CDPUserSvc,
        WpnUserService
    }
}
