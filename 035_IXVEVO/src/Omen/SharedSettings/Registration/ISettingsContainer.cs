/*
 * Internal read-only view of the pages that have been registered.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.SharedSettings.Registration
{
    internal interface ISettingsContainer
    {
        IReadOnlyList<PropertyPage> RegisteredPropertyPages { get; }
    }
}
