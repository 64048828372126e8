/*
 * Contract for a view model that is told the name of its initial view through SetInitializeView.
 */
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common.Models;

public interface IInitializationAware
{
    void SetInitializeView(string viewName);
}
