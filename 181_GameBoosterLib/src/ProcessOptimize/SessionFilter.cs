/*
 * All is -1, so User and System follow as 0 and 1.
 */
namespace GameBoosterLib.ProcessOptimize;

public enum SessionFilter
{
	All = -1,
	User,
	System
}
