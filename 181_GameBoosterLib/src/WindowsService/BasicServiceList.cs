/*
 * Fifteen members spelled as Windows service names, numbered 0 to 14.
 */
namespace GameBoosterLib.WindowsService;

public enum BasicServiceList
{
	defragsvc,
	DiagTrack,
	StorSvc,
	DoSvc,
	DPS,
	ShellHWDetection,
	Spooler,
	SstpSvc,
	SysMain,
	TrkWks,
	wuauserv,
	UsoSvc,
	VaultSvc,
	WarpJitSvc,
	OneSyncSvc
}
