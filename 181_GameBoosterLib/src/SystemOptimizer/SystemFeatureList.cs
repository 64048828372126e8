/*
 * Nine feature identifiers, numbered 0 to 8 in declaration order.
 */
namespace GameBoosterLib.SystemOptimizer;

public enum SystemFeatureList
{
	Processor,
	Memory,
	FilePrintSharing,
	AutomaticUpdate,
	Clipboard,
	WindowsHotkey,
	CoreAffinity,
	GPUPriorityMaxine,
	DVR
}
