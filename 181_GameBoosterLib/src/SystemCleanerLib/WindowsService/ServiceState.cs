/*
 * Service states None, Running and Stop, valued 0 to 2.
 */
namespace SystemCleanerLib.WindowsService;

public enum ServiceState
{
	None,
	Running,
	Stop
}
