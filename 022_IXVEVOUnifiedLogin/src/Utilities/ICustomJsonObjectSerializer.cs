using System;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface ICustomJsonObjectSerializer
    {
        string Serialize(Type targetType, object obj);
        object Deserialize(Type targetType, string serialized);
    }
}
