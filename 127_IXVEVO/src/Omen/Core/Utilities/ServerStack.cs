/*
 * Server targets are numbered from 1, so zero names no stack.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public enum ServerStack
    {
        Dev = 1,
        Staging,
        Production,
        Intg,
        China,
        Radium,
        Local
    }
}
