namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity;

/// <summary>
/// RelationAll uses 65535 so it stays distinct from the sequential relationship values 0 to 7.
/// </summary>
public enum LOGICAL_PROCESSOR_RELATIONSHIP
{
	RelationProcessorCore,
	RelationNumaNode,
	RelationCache,
	RelationProcessorPackage,
	RelationGroup,
	RelationProcessorDie,
	RelationNumaNodeEx,
	RelationProcessorModule,
	RelationAll = 65535
}
