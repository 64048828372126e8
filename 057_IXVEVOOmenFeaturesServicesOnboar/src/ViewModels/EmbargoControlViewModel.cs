/*
 * View model behind EmbargoControl. Its constructor loads the embargo message from resources but
 * keeps it collapsed. It becomes visible only when region navigation reaches the view, as
 * EmbaroCheckHandler triggers.
 */
using IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;
using Resources = IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.Properties.Resources;
namespace IXVEVO.Omen.Features.Services.Onboarding.Embargo.Module.ViewModels
{
    public class EmbargoControlViewModel : BindableBase, INavigationAware,IRegionMemberLifetime
    {
        private Visibility _embargoVisibility = Visibility.Collapsed;
        private string _textblockContent;
        private bool _isDone = true;
        private IEmbargoControlModel _embargoControlModel;
        public DelegateCommand LoadedCommand { get; set; }
        public bool IsDone
        {
            get => _isDone; set => SetProperty(ref _isDone, value);
        }

        /// <summary>
        /// The message text is ready before navigation, but EmbargoCheck leaves it collapsed.
        /// </summary>
        public EmbargoControlViewModel(IEmbargoControlModel embargoControlModel)
        {                                                                        
            _embargoControlModel = embargoControlModel;
            EmbargoCheck(embargoControlModel);
        }

        /// <summary>
        ///  text visibility
        /// </summary>
        public Visibility EmbargoVisibility
        {
            get => _embargoVisibility; set => SetProperty(ref _embargoVisibility, value);
        }

        /// <summary>
        /// message of embargo control
        /// </summary>
        public string TextblockContent
        {
            get => _textblockContent; set => SetProperty(ref _textblockContent, value);
        }
        /// <summary>
        /// Tells Prism to remove this view from the region when navigation moves away, so the next
        /// visit builds a new view model.
        /// </summary>
        public bool KeepAlive => false;

        /// <summary>
        /// Outputs the embargo control status.
        /// </summary>
        /// <param name="embargoControlModel">Object containing the embargo control status</param>
        public void EmbargoCheck(IEmbargoControlModel embargoControlModel)
        {
            EmbargoVisibility = Visibility.Collapsed;
            TextblockContent = GetTextblockContent();
        }
        public string GetTextblockContent()
        {
            return Resources.Text_Embargo_Text;
        }
        /// <summary>
        /// Called when the region navigates here. It marks the view as not done and shows the
        /// message.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            IsDone = false;
            EmbargoVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Returning true lets repeated navigation to EmbargoControl reuse an existing instance in
        /// the region rather than adding another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

    }
}
