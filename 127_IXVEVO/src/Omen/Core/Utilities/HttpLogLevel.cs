/*
 * Three log levels. By declaration order, Info is 0, Debug 1 and Error 2.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public enum HttpLogLevel
    {
        Info, Debug, Error
    }
}
