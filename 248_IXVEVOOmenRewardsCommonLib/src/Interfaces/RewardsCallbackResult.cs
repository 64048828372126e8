/*
 * Callback result structs holding an error code, message and flag, with a generic variant that
 * also carries a value. HasError is set on its own and is not derived from ErrorCode.
 */
using System;

namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    [Serializable]
    public struct RewardsCallbackResult<T>
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }

        public T Result { get; set; }
    }

    [Serializable]
    public struct RewardsCallbackResult
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public bool HasError { get; set; }
    }
}
