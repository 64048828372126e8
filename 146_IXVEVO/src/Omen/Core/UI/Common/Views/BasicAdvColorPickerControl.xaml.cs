using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Basic/advanced colour picker that the Turing (166) and Typhon (049) static colour views
    /// navigate to in their "...BasicAdvColorPickerRegion". Written in its plainest form: the
    /// original view is missing from the tree.
    /// </summary>
    public partial class BasicAdvColorPickerControl : UserControl
    {
        public BasicAdvColorPickerControl()
        {
            InitializeComponent();
        }
    }
}
