/*
 * Hosts a caller-supplied element inside the TheContent panel and adds it when the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class ValvaraFrame : UserControl
    {
        public ValvaraFrame()
        {
            InitializeComponent();
        }

        public FrameworkElement FrameContent { get; set; }

        private void ValvaraFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // The empty-panel check stops a repeated Loaded from adding FrameContent twice; a
            // value assigned after loading appears only on a later Loaded while the panel is still
            // empty.
            if (this.TheContent.Children.Count == 0 && FrameContent != null)
            {
                this.TheContent.Children.Add(FrameContent);
            }
        }
    }
}
