/*
 * Value type that names a register operation by property code, feature and value type. Its default
 * has Operation 0, which matches no CmediaKSProperty member.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Enums;
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    struct CmediaRegisterOperation
    {
        public CmediaKSProperty Operation { get; set; }
        public CmediaRegFeature Feature { get; set; }
        public CmediaRegValueType ValueType { get; set; }
    }

}
