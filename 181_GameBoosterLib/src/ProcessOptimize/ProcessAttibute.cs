/*
 * Process attributes numbered 0 to 2: name, process ID, parent process ID.
 */
namespace GameBoosterLib.ProcessOptimize;

public enum ProcessAttibute
{
	Name,
	PID,
	ParentPID
}
