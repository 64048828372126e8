/*
 * Carries the sender object of a window close, as one public field.
 */
namespace IXVEVO.Omen.Core.Common.Structs
{
    public class OmenWindowCloseArgs
    {
        public object Sender;
    }
}
