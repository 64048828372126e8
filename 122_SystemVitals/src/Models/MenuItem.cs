using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace SystemVitals.Models
{
    /// <summary>
    /// Bindable menu entry. Every setter goes through SetProperty, which raises PropertyChanged
    /// only when the new value differs from the stored one, so bound views refresh without
    /// redundant notifications.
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

        // customized
        private double _menuTextTransparency;
        private double _menuBGTransparency;
        private Brush _menuColor;
        private Brush _menuColorEx;
        private string _menuImageSource;
        private Brush _menuColorBackgroundEx;

        public virtual string MenuAutomationId
        {
            get => _menuAutomationId;
            set => SetProperty(ref _menuAutomationId, value);
        }

        public virtual string MenuName
        {
            get => _menuName;
            set => SetProperty(ref _menuName, value);
        }
        public virtual string MenuData
        {
            get => _menuData;
            set => SetProperty(ref _menuData, value);
        }
        public virtual string MenuData2
        {
            get => _menuData2;
            set => SetProperty(ref _menuData2, value);
        }

        public virtual DelegateCommand<MenuItem> MenuCommand
        {
            get => _menuCommand;
            set => SetProperty(ref _menuCommand, value);
        }
        public virtual Style MenuStyle
        {
            get => _menuStyle;
            set => SetProperty(ref _menuStyle, value);
        }
        public virtual bool MenuEnabled
        {
            get => _menuEnabled;
            set => SetProperty(ref _menuEnabled, value);
        }
        public virtual bool MenuChecked
        {
            get => _menuChecked;
            set => SetProperty(ref _menuChecked, value);
        }
        public virtual string MenuDescription
        {
            get => _menuDescription;
            set => SetProperty(ref _menuDescription, value);
        }

        // customized
        public virtual double MenuTextTransparency
        {
            get => _menuTextTransparency;
            set => SetProperty(ref _menuTextTransparency, value);
        }
        public virtual double MenuBGTransparency
        {
            get => _menuBGTransparency;
            set => SetProperty(ref _menuBGTransparency, value);
        }
        /// <summary>
        /// MenuColor, MenuColorEx and MenuColorBackgroundEx are not virtual, unlike the other
        /// properties, so subclasses cannot override them.
        /// </summary>
        public Brush MenuColor
        {
            get => _menuColor;
            set => SetProperty(ref _menuColor, value);
        }
        public Brush MenuColorEx
        {
            get => _menuColorEx;
            set => SetProperty(ref _menuColorEx, value);
        }
        public virtual string MenuImageSource
        {
            get => _menuImageSource;
            set => SetProperty(ref _menuImageSource, value);
        }
        /// <summary>
        /// Not declared on IMenuItem, so code holding only the interface cannot reach it.
        /// </summary>
        public Brush MenuColorBackgroundEx
        {
            get => _menuColorBackgroundEx;
            set => SetProperty(ref _menuColorBackgroundEx, value);
        }
    }
}
