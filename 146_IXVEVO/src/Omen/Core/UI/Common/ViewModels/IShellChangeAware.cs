/*
 * Contract for a view model notified when the shell appearance changes between Regular and Drx.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IShellChangeAware
    {
        void OnShellChange(Enums.ShellAppearanceEnum args);
    }
}
