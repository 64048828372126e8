/*
 * Server environments are numbered from 1, so the zero default matches no member.
 */
namespace IXVEVO.Omen.SharedSettings.Enums
{
    internal enum ServerStack
    {
        Dev = 1,
        Staging = 2,
        Production = 3
    }
}
