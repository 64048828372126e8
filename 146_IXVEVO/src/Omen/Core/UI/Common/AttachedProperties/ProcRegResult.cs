/*
 * Pairs a success flag with an untyped data object that callers must cast.
 */
namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public struct ProcRegResult
    {
        public bool procResult;
        public object procRegData;
    }
}
