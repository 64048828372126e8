/*
 * Supplies the three-page camera tutorial to the shared teaching-tip base view model. Launches
 * published for any other control are ignored. On each page change, the pointer triangle colour is
 * chosen from the page index before the base publishes the change.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.OmenBroadcastModule.Enums;
using IXVEVO.Omen.OmenBroadcastModule.Events;
using IXVEVO.Omen.OmenBroadcastModule.Structs;
using IXVEVO.Omen.PritaTor.Views.TutorialViews.TeachingTipViews;
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace IXVEVO.Omen.OmenBroadcastModule.ViewModels.TutorialViewModels
{
    public class TeachingTipCameraControlViewModel : TeachingTipBaseControlViewModel
    {
        public TeachingTipCameraControlViewModel(OmenBroadcastControl omenBroadcastControl) : base(omenBroadcastControl)
        {
            // The welcome page publishes a Camera launch when its quick-start guide finishes, and
            // this subscription is how the camera tip picks it up.
            EventSubscribeHelper.Subscribe(TeachingTipLaunchEvent.Instance, TeachingTipLaunch);
        }

        public override void TeachingTipLaunch(OmenBroadcastControl omenBroadcastControl)
        {
            // Launches for the Audio control, or any other control, fall through here without
            // building pages or showing the tip.
            if (omenBroadcastControl == OmenBroadcastControl.Camera)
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

            // The arrow position changes with each page: left bottom for page 0, left centre for
            // page 1 and left top for page 2.
            paginationView = new PaginationView(new TeachingTipPaginationViewCamera1()
                , ArrowType.LeftBottom);
            paginationViewCollection.Add(paginationView);

            paginationView = new PaginationView(new TeachingTipPaginationViewCamera2()
                , ArrowType.LeftCenter);
            paginationViewCollection.Add(paginationView);

            paginationView = new PaginationView(new TeachingTipPaginationViewCamera3()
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
            // Index 2 is the third and last page. For example, a Next into page 2 switches the
            // triangle to the 56,56,56 brush, and a Previous back to page 1 restores the 19,96,186
            // brush used on the other pages.
            if (pageIndex == 2)
            {
                TriangleColor = new SolidColorBrush(Color.FromRgb(56, 56, 56));
            }
            else
            {
                TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
            }
            base.PreviousNextClick(pageIndex);
        }
    }
}
