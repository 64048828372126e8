/*
 * Defines the four booster tutorial pages, each with its arrow direction, and the canvas
 * coordinates of the tip box for each page index. TipsBase builds this list and places page 0 when
 * constructed. Later pages are placed through ConfigureTips when the tutorial view model handles
 * next and previous events.
 */
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class BoosterTips : TipsBase
    {
        protected override ObservableCollection<PaginationView> GetTutorialViewCollection()
        {
            // The order of the Add calls sets the page index: BoosterTutorialTips_1 is index 0 and
            // BoosterTutorialTips_4 is index 3.
            ObservableCollection<PaginationView> collection = new ObservableCollection<PaginationView>();

            PaginationView view = null;

            view = new PaginationView(new BoosterTutorialTips_1(), ArrowType.LeftCenter);
            collection.Add(view);

            view = new PaginationView(new BoosterTutorialTips_2(), ArrowType.TopCenter);
            collection.Add(view);

            view = new PaginationView(new BoosterTutorialTips_3(), ArrowType.RightCenter);
            collection.Add(view);

            view = new PaginationView(new BoosterTutorialTips_4(), ArrowType.RightCenter);
            collection.Add(view);

            return collection;
        }

        /// <summary>
        /// Only CanvasTop and CanvasLeft change, and an index outside 0–3 keeps the last position.
        /// Pages 2 and 3 share the same left offset and differ only in top.
        /// </summary>
        public override void ConfigureTips(int index)
        {
            switch (index)
            {
                case 0:
                    Position.CanvasTop = 126;
                    Position.CanvasLeft = 416;
                    break;
                case 1:
                    Position.CanvasTop = 329;
                    Position.CanvasLeft = 192;
                    break;
                case 2:
                    Position.CanvasTop = 293;
                    Position.CanvasLeft = 298;
                    break;
                case 3:
                    Position.CanvasTop = 248;
                    Position.CanvasLeft = 298;
                    break;
            }
        }
    }
}
