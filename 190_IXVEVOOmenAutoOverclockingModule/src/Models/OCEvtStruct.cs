/*
 * Pairs a benchmark event kind with an untyped payload object.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public struct OCEvtStruct
    {
        public BenchmarkEnum ocEvtEnum;
        public object ocEvtData;
    }
}
