/*
 * Defines the four cleaner tutorial pages with their arrow directions. For each page index it also
 * sets a margin-based position, a vertical alignment and a triangle color for the tip. TipsBase
 * calls both methods on construction, and the tutorial view model calls ConfigureTips again on
 * each page change.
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
    public class CleanerTips : TipsBase
    {
        protected override ObservableCollection<PaginationView> GetTutorialViewCollection()
        {
            ObservableCollection<PaginationView> collection = new ObservableCollection<PaginationView>();

            // Add order is page order: CleanerTutorialTips_1 is index 0 and CleanerTutorialTips_4
            // is index 3.
            PaginationView view = null;

            view = new PaginationView(new CleanerTutorialTips_1(), ArrowType.BottomCenter);
            collection.Add(view);

            view = new PaginationView(new CleanerTutorialTips_2(), ArrowType.LeftCenter);
            collection.Add(view);

            view = new PaginationView(new CleanerTutorialTips_3(), ArrowType.BottomCenter);
            collection.Add(view);

            view = new PaginationView(new CleanerTutorialTips_4(), ArrowType.TopRight);
            collection.Add(view);

            return collection;
        }

        /// <summary>
        /// Thickness takes left, top, right and bottom in that order. Pages 0 and 2 share one
        /// placement, and page 1 sits further right and higher. Page 3 anchors to the bottom with a
        /// bottom margin instead of a top one and uses a second triangle color, while pages 0–2
        /// share the first color. An index outside 0–3 keeps the previous settings.
        /// </summary>
        public override void ConfigureTips(int index)
        {
            switch (index)
            {
                case 0:
                case 2:
                    Position.TipsPosition = new Thickness(310, 166, 0, 0);
                    Position.TipsVerticalAlignment = VerticalAlignment.Top;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(18, 18, 18));
                    break;
                case 1:
                    Position.TipsPosition = new Thickness(384, 94, 0, 0);
                    Position.TipsVerticalAlignment = VerticalAlignment.Top;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(18, 18, 18));
                    break;
                case 3:
                    Position.TipsPosition = new Thickness(124, 0, 0, 136);
                    Position.TipsVerticalAlignment = VerticalAlignment.Bottom;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
                    break;
            }
        }
    }
}
