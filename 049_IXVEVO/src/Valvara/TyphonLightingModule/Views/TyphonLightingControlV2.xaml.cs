namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    using System.Windows.Controls;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Regions;

    /// <summary>
    /// Typhon lighting control, second version.
    /// </summary>
    public partial class TyphonLightingControlV2 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TyphonLightingControlV2"/> class.
        /// </summary>
        public TyphonLightingControlV2()
        {
            // Must run first, since TyphonLightingV2ModuleContent exists only after the XAML is
            // loaded; setting its Content earlier would throw.
            this.InitializeComponent();

            // Each instance builds its own TyphonLightingControlV2U2 panel, so a WPF element is
            // never shared between two parents.
            TyphonLightingV2ModuleContent.Content = new TyphonLightingControlV2U2();
        }
    }
}
