/*
 * User control that starts a PipeServer on a fixed pipe name when constructed, handing received
 * messages to receiveMsg; each new instance starts its own server on that same name.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// MemoryUsageControl.xaml 的互動邏輯
    /// </summary>
    public partial class MemoryUsageControl : UserControl
    {
        private const string UpdateMemoryUsagePipeString = "GameBoosterUpdateMemoryUsagePipeString";
        private PipeServer pipeServer; 
        public MemoryUsageControl()
        {
            InitializeComponent();
            pipeServer = new PipeServer(UpdateMemoryUsagePipeString, receiveMsg, false, 3);
            pipeServer.StartServer();
        }

        private void receiveMsg(object Msg)
        {
            
        }
    }
}
