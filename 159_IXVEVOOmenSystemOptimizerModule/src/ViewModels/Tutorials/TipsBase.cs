/*
 * Base class for tutorial tip view models. The constructor fills PaginationViews from the
 * overridable page list and places page 0, and ConfigureTips later moves the shared PositionData
 * for other pages.
 */
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class TipsBase : TeachingTipControlViewModel, INotifyPropertyChanged
    {
        private readonly PositionData _position = new PositionData();
        public PositionData Position => _position;

        public TipsBase()
        {
            // These virtual calls run subclass overrides before any subclass constructor body, so
            // overrides must not depend on fields that the subclass constructor sets.
            PaginationViews = GetTutorialViewCollection();
            ConfigureTips(0);
        }
        protected virtual ObservableCollection<PaginationView> GetTutorialViewCollection()
        {
            return new ObservableCollection<PaginationView>();
        }

        public virtual void ConfigureTips(int index)
        {
        }
    }

}
