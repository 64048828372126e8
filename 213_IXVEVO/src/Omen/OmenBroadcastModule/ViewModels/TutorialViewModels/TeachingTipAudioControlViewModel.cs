/*
 * Supplies the four-page audio tutorial to the shared teaching-tip base view model. The launch
 * subscription passes a launch on to the base only when the published control is Audio, so
 * launches for other controls leave this tip hidden. The base builds its pages from
 * GetPaginationViewCollection, and page changes come back through PreviousNextClick.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OmenBroadcastModule.Enums;
using IXVEVO.Omen.OmenBroadcastModule.Events;
using IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews;
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels.TutorialViewModels
{
    public class TeachingTipAudioControlViewModel : TeachingTipBaseControlViewModel
    {
        public TeachingTipAudioControlViewModel(OmenBroadcastControl omenBroadcastControl): base(omenBroadcastControl)
        {
            // The camera tip subscribes to this same launch event, so the control check in
            // TeachingTipLaunch is what keeps the two tips from opening together.
            EventSubscribeHelper.Subscribe(TeachingTipLaunchEvent.Instance, TeachingTipLaunch);
        }
        public override void TeachingTipLaunch(OmenBroadcastControl omenBroadcastControl)
        {
            if (omenBroadcastControl == OmenBroadcastControl.Audio)
            {
                base.TeachingTipLaunch(omenBroadcastControl);
            }
        }

        /// <summary>
        /// GetPaginationViewCollection,it must complement
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<PaginationView> GetPaginationViewCollection()
        {
            var paginationViewCollection = new ObservableCollection<PaginationView>();
            PaginationView paginationView = null;

            // List order is the page index that the next and previous events report. The first
            // three pages point their arrow from the left centre and the fourth from the left top.
            paginationView = new PaginationView(new TeachingTipPaginationViewAudio1()
                , ArrowType.LeftCenter);
            paginationViewCollection.Add(paginationView);

            paginationView = new PaginationView(new TeachingTipPaginationViewAudio2()
                , ArrowType.LeftCenter);
            paginationViewCollection.Add(paginationView);

            paginationView = new PaginationView(new TeachingTipPaginationViewAudio3()
                , ArrowType.LeftCenter);
            paginationViewCollection.Add(paginationView);

            paginationView = new PaginationView(new TeachingTipPaginationViewAudio4()
                , ArrowType.LeftTop);
            paginationViewCollection.Add(paginationView);

            return paginationViewCollection;
        }

        /// <summary>
        /// PreviousNextClick
        /// </summary>
        /// <param name="pageIndex"></param>
        public override void PreviousNextClick(int pageIndex)
        {
            // The audio tip resets the triangle to the one brush on every page before the base
            // publishes the change. Unlike the camera tip, no page index changes it.
            TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
            base.PreviousNextClick(pageIndex);
        }
    }
}
