/*
 * Draws a ring-shaped pie chart on a canvas from a dictionary that maps colour strings to counts,
 * with one wedge per entry sized by its share of the total. The data arrives through an
 * inheritable attached property, so a value set on an ancestor reaches this control. A change to
 * that property and a change of DataContext both clear the canvas and rebuild every wedge.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class PieChartControl : UserControl
    {
        /// <summary>
        /// Registered as attached with Inherits, so it can be set on any ancestor element and flows
        /// down to the chart.
        /// </summary>
        public static readonly DependencyProperty PieDataPropertyProperty = DependencyProperty.RegisterAttached(
            "PieDataProperty", typeof(Dictionary<string, uint>), typeof(PieChartControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public Dictionary<string, uint> PieDataProperty
        {
            get { return GetPieDataProperty(this); }
            set { SetPieDataProperty(this, value); }
        }

        public static void SetPieDataProperty(UIElement element, Dictionary<string, uint> value)
        {
            element.SetValue(PieDataPropertyProperty, value);
        }

        public static Dictionary<string, uint> GetPieDataProperty(UIElement element)
        {
            return (Dictionary<string, uint>)element.GetValue(PieDataPropertyProperty);
        }

        public PieChartControl()
        {
            InitializeComponent();

            // Watches this instance's value, including inherited changes, because the metadata has
            // no change callback of its own.
            DependencyPropertyDescriptor.FromProperty(PieDataPropertyProperty, typeof(PieChartControl))
                .AddValueChanged(this, PieDataPropertyChanged);

            DataContextChanged += DataContextChangedHandler;
        }

        private void DataContextChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            ConstructPiePieces();
        }

        private void PieDataPropertyChanged(object sender, System.EventArgs e)
        {
            ConstructPiePieces();
        }

        private void ConstructPiePieces()
        {
            if (PieDataProperty == null)
            {
                return; // no data, nothing to do.
            }

            var converter = new BrushConverter();

            var startAngle = 0.0;
            // The ring is sized from the canvas width; for example, a width of 200 gives radius
            // 100 and inner radius 97.5, a band 2.5 units thick.
            var radius = canvas.Width / 2;
            var innerRadius = radius * 0.975;
            // Summed as long so that large uint counts cannot overflow the total.
            double totalCount = PieDataProperty.Sum(x => (long)x.Value);
            canvas.Children.Clear();

            foreach (var item in PieDataProperty)
            {
                // For example, counts 1 and 3 give a total of 4 and wedges of 89.999 and 269.999
                // degrees; the 0.001 trim keeps a single entry just below a full 360.
                var wedgeAngle = (item.Value * 360.0 / totalCount) - 0.001;

                // Each key must be a string BrushConverter turns into a solid colour, such as
                // "Red" or "#FF0000".
                var newPiePiece = new PiePiece
                {
                    Radius = radius,
                    InnerRadius = innerRadius,
                    CenterX = radius,
                    CenterY = radius,
                    WedgeAngle = wedgeAngle,
                    RotationAngle = startAngle,
                    Fill = (SolidColorBrush)converter.ConvertFromString(item.Key)
                };

                // Inserting at the front places each new wedge beneath the earlier ones, since
                // earlier canvas children are drawn first.
                canvas.Children.Insert(0, newPiePiece);

                // Each wedge starts where the previous one ended; in the example, the second wedge
                // is rotated by 89.999 degrees.
                startAngle += wedgeAngle;
            }
        }
    }
}
