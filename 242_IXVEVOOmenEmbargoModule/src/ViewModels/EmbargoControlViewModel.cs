using Prism.Regions;
using Prism.Mvvm;
using Prism.Commands;
using System.Windows;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Core.Analytics;
using System.Linq;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.EmbargoModule.Models;
using Prism.Events;
using IXVEVO.Omen.EmbargoModule.Properties;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.EmbargoModule.ViewModels
{
    /// <summary>
    /// <para xml:lang="en-US">EmbargoControlViewModel class for implementing interaction the control and handling events.</para>
    /// </summary>    
    public class EmbargoControlViewModel : BindableBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// Starts collapsed; the notice only becomes visible once navigation lands on this view.
        /// </summary>
        private Visibility _embargoVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts true and is set false on arrival, so it marks that the notice is showing.
        /// </summary>
        private bool _isDone = true;
        private IEmbargoControlModel _embargoControlModel;
        private string _textblockContent;
        /// <summary>
        /// EmbargoControlViewModel Constructor
        /// </summary>
        /// <param name="embargoControlModel"></param>
        public EmbargoControlViewModel(IEmbargoControlModel embargoControlModel)
        {
            _embargoControlModel = embargoControlModel;
            // Runs in the constructor so the localized text is set before the view is first bound.
            EmbargoCheck(embargoControlModel);

        }
        /// <summary>
        /// Sets the initial visibility and the text block content of the embargo control.
        /// </summary>
        /// <param name="embargoControlModel"></param>
        public void EmbargoCheck(IEmbargoControlModel embargoControlModel)
        {
            // Resets visibility to collapsed; OnNavigatedTo is what makes the notice visible.
            EmbargoVisibility = Visibility.Collapsed;
            TextblockContent = GetTextblockContent();

        }
        public string GetTextblockContent()
        {
            // Taken from the module's resources, so the message follows the current UI culture.
            return Resources.Text_Embargo_Text;
        }

        /// <summary>
        /// Never assigned here, so it stays null unless set from outside.
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }
        /// <summary>
        /// <para xml:lang="en-US">Construct the visibility of the embargo control</para>
        /// </summary>
        public Visibility EmbargoVisibility
        {
            get { return _embargoVisibility; }
            set
            {
                // SetProperty raises change notification only when the value actually differs.
                SetProperty(ref _embargoVisibility, value);
            }
        }
        public string TextblockContent
        {
            get { return _textblockContent; }
            set
            {
                SetProperty(ref _textblockContent, value);
            }
        }     
        /// <summary>
        /// <para xml:lang="en-US">Whether the embargo control is done</para>
        /// </summary>
        public bool IsDone
        {
            get
            {
                return _isDone;
            }

            set
            {
                SetProperty(ref _isDone, value);
            }
        }

        /// <summary>
        /// <para xml:lang="en-US">Gets whether the navigation target can be kept alive in the region</para>
        /// <para xml:lang="ja-JP">
        ///     Regionで表示を保持するか
        /// </para>
        /// </summary>
        public bool KeepAlive => false;

        /// <summary>
        /// <para xml:lang="en-US">Called when navigated to.</para>
        /// <para xml:lang="ja-JP">
        /// ナビゲート後処理
        /// </para>
        /// </summary>
        /// <param name="navigationContext">
        /// <para xml:lang="en-US">NavigationContext</para>
        /// </param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Arrival sets both flags together; nothing here sets them back when leaving.
            IsDone = false;
            EmbargoVisibility = Visibility.Visible; ;
        }

        /// <summary>
        /// <para xml:lang="en-US">Determines if it is the navigation destination</para>
        /// <para xml:lang="ja-JP">
        /// ナビゲート先になるとき
        /// </para>
        /// </summary>
        /// <param name="navigationContext">
        /// <para xml:lang="en-US">Navigation context</para>
        /// </param>
        /// <returns>
        /// <para xml:lang="en-US">True if it is destination</para>
        /// </returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so the region reuses an existing instance instead of creating another.
            return true;
        }

        /// <summary>
        /// <para xml:lang="en-US">Called when navigated from.</para>
        /// <para xml:lang="ja-JP">
        /// ナビゲート前処理
        /// </para>
        /// </summary>
        /// <param name="navigationContext">
        /// <para xml:lang="en-US">NavigationContext</para>
        /// </param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }


    }


}
