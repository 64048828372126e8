/*
 * Fifteen members spelled as Windows service names, numbered 0 to 14 in declaration order.
 */
namespace GameBoosterLib.WindowsService;

public enum AdvancedServiceList
{
	AppReadiness,
	BTAGService,
	BthAvctpSvc,
	ClipSvc,
	DeviceAssociationService,
	DeviceInstall,
	dmwappushservice,
	DsmSvc,
	DusmSvc,
	LanmanWorkstation,
	Themes,
	wlidsvc,
	cbdhsvc,
	CDPUserSvc,
	WpnUserService
}
