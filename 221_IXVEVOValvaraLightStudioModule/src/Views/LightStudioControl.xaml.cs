using System.Windows.Controls;

namespace IXVEVO.Valvara.LightStudioModule.Views
{
    public partial class LightStudioControl : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; without it the control shows no content.
        /// </summary>
        public LightStudioControl()
        {
            InitializeComponent();
        }
    }
}
