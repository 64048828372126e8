/*
 * Abstract teaching-tip view model. On construction it takes its pages from the subclass, then
 * positions the tip for the first page.
 */
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials
{
    public abstract class TipsBase : TeachingTipControlViewModel, INotifyPropertyChanged
    {
        private readonly PositionData _position = new PositionData();

        public PositionData Position { get => _position; }


        public TipsBase()
        {
            // Pages are set before ConfigureTips(0) runs. Both are virtual calls made from this
            // constructor, so the derived constructor body has not yet run.
            this.PaginationViews = GetTutorialViewCollection();
            ConfigureTips(0);
        }

        protected abstract ObservableCollection<PaginationView> GetTutorialViewCollection();


        public abstract void ConfigureTips(int index);
    }
}
