namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Code behind for <see cref="TyphonColorPickerControlU2"/>.
    /// </summary>
    public partial class TyphonColorPickerControlU2 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TyphonColorPickerControlU2"/> class.
        /// </summary>
        public TyphonColorPickerControlU2()
        {
            // InitializeComponent loads the XAML and sets the named lists; before this call
            // themesItemsControl, addDelButtons and systemVitalControl are still null.
            this.InitializeComponent();
        }
    }
}
