namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    using System.Windows.Controls;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Regions;

    /// <summary>
    /// Typhon lighting mode description panel, second version.
    /// </summary>
    public partial class TyphonLightingControlV2U2 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TyphonLightingControlV2U2"/> class.
        /// </summary>
        public TyphonLightingControlV2U2()
        {
            // Loads the XAML so ModeMenuDescriptionV2 exists once the host sets this panel as its
            // content.
            this.InitializeComponent();
        }
    }
}
