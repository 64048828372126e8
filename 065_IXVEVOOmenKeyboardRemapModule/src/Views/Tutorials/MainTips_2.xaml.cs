using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MainTips_2.xaml
    /// </summary>
    public partial class MainTips_2 : UserControl
    {
        /// <summary>
        /// Second tutorial tip page, shown inside TutorialMain.
        /// </summary>
        public MainTips_2()
        {
            InitializeComponent();
        }
    }
}
