namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    using System.Windows.Controls;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Regions;

    /// <summary>
    /// Typhon lighting mode description panel.
    /// </summary>
    public partial class TyphonLightingControlV2U1 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TyphonLightingControlV2U1"/> class.
        /// </summary>
        public TyphonLightingControlV2U1()
        {
            // Loads the XAML so ModeMenuDescription is set before any code reads it.
            this.InitializeComponent();
        }
    }
}
