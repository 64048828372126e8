/*
 * Code-behind for FourZoneStaticControl that loads its XAML markup and then offsets
 * ButtonCollection.
 */
namespace IXVEVO.Omen.FourZoneModule.Views
{
    /// <summary>
    /// Interaction logic for FourZoneStaticControl.xaml
    /// </summary>
    public partial class FourZoneStaticControl
    {
        public FourZoneStaticControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates ButtonCollection; the margin is 85 on
            // the left only.
            ButtonCollection.Margin = new System.Windows.Thickness(85, 0, 0, 0);
        }
    }
}
