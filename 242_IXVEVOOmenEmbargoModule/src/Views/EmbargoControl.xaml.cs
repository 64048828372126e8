using System.Windows.Controls;

namespace IXVEVO.Omen.EmbargoModule.Views
{
    /// <summary>
    ///     <para xml:lang="en-US">
    ///         Interaction logic for EmbargoControl.xaml
    ///     </para>
    ///     <para xml:lang="ja-JP">
    ///         EmbargoControl.xaml の相互作用ロジック
    ///     </para>
    /// </summary>
    public partial class EmbargoControl : UserControl
    {
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public EmbargoControl()
        {
            // Loads the XAML layout, including the text box named textBoxEMBARGO.
            InitializeComponent();
        }

        #endregion
    }
}
