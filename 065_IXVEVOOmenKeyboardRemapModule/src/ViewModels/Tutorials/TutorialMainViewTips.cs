/*
 * Concrete tutorial tips for the main remap view: four pages, each a tip view with an arrow
 * direction, plus canvas positions for the tip bubble on each page. ConfigureTips resets the arrow
 * triangle to a dark colour and then moves the tip for the page index; page 2 also switches the
 * triangle to blue.
 */
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Media;


namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials
{
    public class TutorialMainViewTips : TipsBase
    {
        protected override ObservableCollection<PaginationView> GetTutorialViewCollection()
        {
            ObservableCollection<PaginationView> tempColl = new ObservableCollection<PaginationView>();

            PaginationView item = null;

            // The order pages are added here defines the index later passed to ConfigureTips and
            // to the main view model's masks.
            item = new PaginationView(new Views.Tutorials.MainTips_1(), ArrowType.LeftTop);
            tempColl.Add(item);

            item = new PaginationView(new Views.Tutorials.MainTips_2(), ArrowType.LeftBottom);
            tempColl.Add(item);

            item = new PaginationView(new Views.Tutorials.MainTips_3(), ArrowType.BottomCenter);
            tempColl.Add(item);

            item = new PaginationView(new Views.Tutorials.MainTips_4(), ArrowType.TopRight);
            tempColl.Add(item);

            return tempColl;
        }
        public override void ConfigureTips(int index)
        {
            TriangleColor = new SolidColorBrush(Color.FromRgb(18, 18, 18));

            // An index outside 0–3 keeps the previous position but still resets the triangle
            // colour.
            switch (index)
            {
                case 0:
                    Position.CanvasLeft = 70;
                    Position.CanvasTop = 110;
                    break;
                case 1:
                    Position.CanvasLeft = 400;
                    Position.CanvasTop = 280;
                    break;
                case 2:
                    Position.CanvasLeft = 250;
                    // A negative top places the tip above the canvas origin for this page.
                    Position.CanvasTop = -50;
                    TriangleColor = new SolidColorBrush(Color.FromRgb(19, 96, 186));
                    break;
                case 3:
                    Position.CanvasLeft = 500;
                    Position.CanvasTop = 50;
                    break;

                default:
                    break;
            }
        }
    }
}
