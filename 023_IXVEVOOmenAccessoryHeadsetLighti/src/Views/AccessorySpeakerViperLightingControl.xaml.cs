using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    /// <summary>
    /// 插入 AccessorySpeakerViperLightingControl.xaml
    /// </summary>
    public partial class AccessorySpeakerViperLightingControl : UserControl
    {
        /// <summary>
        /// 插入 <see cref="AccessorySpeakerViperLightingControl"/> 的构造函数.
        /// </summary>
        public AccessorySpeakerViperLightingControl()
        {
            // Host page for the speaker lighting UI.
            this.InitializeComponent();
        }
    }
}
