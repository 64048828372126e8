using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MainTips_3.xaml
    /// </summary>
    public partial class MainTips_3 : UserControl
    {
        /// <summary>
        /// Third tutorial tip page, shown inside TutorialMain.
        /// </summary>
        public MainTips_3()
        {
            InitializeComponent();
        }
    }
}
