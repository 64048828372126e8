using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// TextBlock whose automation peer reports it as a control element, so UI Automation lists it
    /// in the control view.
    /// </summary>
    public class AutomatableTextBlock : TextBlock
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AutomatableTextBlockAutomationPeer(this);
        }

        protected class AutomatableTextBlockAutomationPeer : TextBlockAutomationPeer
        {
            public AutomatableTextBlockAutomationPeer(TextBlock owner) : base(owner)
            {
            }

            protected override bool IsControlElementCore()
            {
                return true;
            }
        }

    }
}
