using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.KeyboardRemapModule.Controls
{
    /// <summary>
    /// List box of the configure views (lstLayers) whose items are laid out by a ReorderableListBoxPanel.
    /// </summary>
    public class ReorderableListBox : ListBox
    {
        public ReorderableListBox()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(ReorderableListBoxPanel)));
        }
    }
}
