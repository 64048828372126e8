using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace OMENOverlayLib.Models
{
    /// <summary>
    /// Bindable context menu item; every setter goes through SetProperty, so bindings are notified
    /// only when the value actually changes.
    /// </summary>
    public class MenuItem : BindableBase, IMenuItem
    {
        private string _menuAutomationId;
        private string _menuName;
        private string _menuData;
        private string _menuData2;
        private DelegateCommand<MenuItem> _menuCommand;
        private Style _menuStyle;
        private bool _menuEnabled;
        private bool _menuChecked;
        private string _menuDescription;
        private double _menuTextTransparency;
        private double _menuBGTransparency;
        private string _menuImageSource;
        private Brush _menuColor;
        private Brush _menuColorEx;

        public string MenuAutomationId { get => _menuAutomationId; set => SetProperty(ref _menuAutomationId, value); }
        public string MenuName { get => _menuName; set => SetProperty(ref _menuName, value); }
        public string MenuData { get => _menuData; set => SetProperty(ref _menuData, value); }
        public string MenuData2 { get => _menuData2; set => SetProperty(ref _menuData2, value); }
        public DelegateCommand<MenuItem> MenuCommand { get => _menuCommand; set => SetProperty(ref _menuCommand, value); }
        public Style MenuStyle { get => _menuStyle; set => SetProperty(ref _menuStyle, value); }
        public bool MenuEnabled { get => _menuEnabled; set => SetProperty(ref _menuEnabled, value); }
        public bool MenuChecked { get => _menuChecked; set => SetProperty(ref _menuChecked, value); }
        public string MenuDescription { get => _menuDescription; set => SetProperty(ref _menuDescription, value); }
        public double MenuTextTransparency { get => _menuTextTransparency; set => SetProperty(ref _menuTextTransparency, value); }
        public double MenuBGTransparency { get => _menuBGTransparency; set => SetProperty(ref _menuBGTransparency, value); }
        public string MenuImageSource { get => _menuImageSource; set => SetProperty(ref _menuImageSource, value); }
        public Brush MenuColor { get => _menuColor; set => SetProperty(ref _menuColor, value); }
        public Brush MenuColorEx { get => _menuColorEx; set => SetProperty(ref _menuColorEx, value); }
    }
}
