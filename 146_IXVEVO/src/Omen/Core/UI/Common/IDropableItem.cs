/*
 * Drop contract: SupportedDataType gives the accepted type, and Drop receives a type together with
 * its data.
 */
using System;


namespace IXVEVO.Omen.Core.UI.Common
{
    public interface IDropableItem
    {
        void Drop(Type type, object data);
        Type SupportedDataType { get; }
    }
}
