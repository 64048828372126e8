/*
 * Off/On state, with Off as 0 and On as 1.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum;

public enum Status
{
    Off,
    On
}
