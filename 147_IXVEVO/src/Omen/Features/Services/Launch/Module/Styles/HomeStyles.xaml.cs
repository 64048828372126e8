/*
 * Code-behind for the HomeStyles resource dictionary; it only loads its markup.
 */
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Styles
{
    public partial class HomeStyles : ResourceDictionary
    {
        public HomeStyles()
        {
            this.InitializeComponent();
        }
    }
}
