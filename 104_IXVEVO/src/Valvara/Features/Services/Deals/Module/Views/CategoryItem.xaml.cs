/*
 * Code-behind that only loads the control's XAML in its constructor.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Views
{
    /// <summary>
    /// CategoryItem.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryItem : UserControl
    {
        public CategoryItem()
        {
            InitializeComponent();
        }
    }
}
