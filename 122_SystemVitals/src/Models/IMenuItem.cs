using Prism.Commands;
using System.Windows;
using System.Windows.Media;

namespace SystemVitals.Models
{
    /// <summary>
    /// Contract implemented by MenuItem. MenuColorBackgroundEx is not part of it.
    /// </summary>
    public interface IMenuItem
    {
        string MenuAutomationId { get; set; }
        string MenuName { get; set; }
        string MenuData { get; set; }
        string MenuData2 { get; set; }
        DelegateCommand<MenuItem> MenuCommand { get; set; }
        Style MenuStyle { get; set; }
        bool MenuEnabled { get; set; }
        bool MenuChecked { get; set; }
        string MenuDescription { get; set; }
        double MenuTextTransparency { get; set; }
        double MenuBGTransparency { get; set; }
        string MenuImageSource { get; set; }
        Brush MenuColor { get; set; }
        Brush MenuColorEx { get; set; }
    }
}
