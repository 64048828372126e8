// Stand-in for Prism 7.2 (Prism.Core): IActiveAware.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
