/*
 * Minimal window that only loads its XAML-defined layout.
 */
using System.Windows;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
