using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for MyGamesDrax.xaml
    /// </summary>
    public partial class MyGamesDrax : UserControl
    {
        #region Controls' method
        /// <summary>
        /// The dashboard's behaviour comes entirely from its XAML and bindings, so the code-behind
        /// only loads the component.
        /// </summary>
        public MyGamesDrax()
        {
            InitializeComponent();
        }
        #endregion
    }
}
