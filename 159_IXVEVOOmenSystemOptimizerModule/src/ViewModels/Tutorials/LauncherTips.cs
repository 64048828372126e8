/*
 * Defines the three launcher tutorial pages with their arrow directions and the canvas coordinates
 * for each page index. TipsBase builds the list and places page 0 on construction, and later page
 * changes call ConfigureTips again.
 */
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class LauncherTips : TipsBase
    {
        protected override ObservableCollection<PaginationView> GetTutorialViewCollection()
        {
            ObservableCollection<PaginationView> collection = new ObservableCollection<PaginationView>();

            // Add order is page order: LauncherTutorialTips_1 is index 0 and
            // LauncherTutorialTips_3 is index 2.
            PaginationView view = null;

            view = new PaginationView(new LauncherTutorialTips_1(), ArrowType.BottomLeft);
            collection.Add(view);

            view = new PaginationView(new LauncherTutorialTips_2(), ArrowType.BottomLeft);
            collection.Add(view);

            view = new PaginationView(new LauncherTutorialTips_3(), ArrowType.BottomRight);
            collection.Add(view);

            return collection;
        }

        /// <summary>
        /// Each case assigns the same triangle color. Pages 1 and 2 share a top of 260 and differ
        /// only in left. An index of 3 or more keeps the last position.
        /// </summary>
        public override void ConfigureTips(int index)
        {
            switch (index)
            {
                case 0:
                    Position.CanvasTop = 163;
                    Position.CanvasLeft = 350;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
                    break;
                case 1:
                    Position.CanvasTop = 260;
                    Position.CanvasLeft = 320;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
                    break;
                case 2:
                    Position.CanvasTop = 260;
                    Position.CanvasLeft = 230;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
                    break;
            }
        }
    }
}
