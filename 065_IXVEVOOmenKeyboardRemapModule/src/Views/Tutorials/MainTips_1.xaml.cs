using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MainTips_1.xaml
    /// </summary>
    public partial class MainTips_1 : UserControl
    {
        /// <summary>
        /// First tutorial tip page, shown inside TutorialMain.
        /// </summary>
        public MainTips_1()
        {
            InitializeComponent();
        }
    }
}
