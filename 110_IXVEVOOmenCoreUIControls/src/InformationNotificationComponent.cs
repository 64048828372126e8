using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Controls
{
    /// <summary>
    /// Information notification shown at the top of a feature page (215 places it on the
    /// performance page and drives only its Visibility). Written in its plainest form: the control
    /// draws nothing of its own.
    /// </summary>
    public class InformationNotificationComponent : UserControl
    {
    }
}
