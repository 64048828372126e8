using System.Windows.Controls;


namespace IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for MainTips_4.xaml
    /// </summary>
    public partial class MainTips_4 : UserControl
    {
        
        /// <summary>
        /// Fourth tutorial tip page, shown inside TutorialMain.
        /// </summary>
        public MainTips_4()
        {
            InitializeComponent();
        }
    }
}
