/*
 * A bindable menu entry: the IMenuItem contract and a MenuItem class that carries a label, an
 * automation id, two free data strings, a description, a group name, a style, a colour, an index
 * and enabled/checked flags. The two commands are held here but run by whoever assigns them. Every
 * setter goes through Prism's BindableBase.SetProperty, which stores the value and raises
 * PropertyChanged only when the new value differs from the stored one. Bound views therefore
 * refresh on real changes and not on repeated assignments of the same value. Until they are set,
 * strings, the commands, the style and the brush are null, the flags are false and MenuIndex is 0.
 */
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace OMENOverlay.Models
{
    public interface IMenuItem
    {
        string MenuAutomationId { get; set; }
        string MenuName { get; set; }
        string MenuData { get; set; }
        string MenuData2 { get; set; }
        /// <summary>
        /// The interface names the concrete MenuItem as the command parameter type. Implementers
        /// therefore have to run MenuItem, not just any IMenuItem.
        /// </summary>
        DelegateCommand<MenuItem> MenuCommand { get; set; }
        Style MenuStyle { get; set; }
        bool MenuEnabled { get; set; }
        bool MenuChecked { get; set; }
        string MenuDescription { get; set; }
        Brush MenuColor { get; set; }
        string MenuGroupName { get; set; }
        /// <summary>
        /// Unlike MenuCommand, this command takes an untyped parameter, so its handler has to cast
        /// whatever the binding passes.
        /// </summary>
        DelegateCommand<object> MenuAdvancedCommand { get; set; }
        int MenuIndex { get; set; }
    }

    public class MenuItem : BindableBase, IMenuItem
    {
        public virtual string MenuAutomationId
        {
            get => _menuAutomationId;
            // SetProperty returns false and raises no notification when the value equals the
            // current one. This pattern repeats for every property below.
            set => SetProperty(ref _menuAutomationId, value);
        }

        private string _menuAutomationId;

        public virtual string MenuName
        {
            get => _menuName;
            set => SetProperty(ref _menuName, value);
        }

        private string _menuName;

        public virtual string MenuData
        {
            get => _menuData;
            set => SetProperty(ref _menuData, value);
        }

        private string _menuData;

        public virtual string MenuData2
        {
            get => _menuData2;
            set => SetProperty(ref _menuData2, value);
        }

        private string _menuData2;

        public virtual DelegateCommand<MenuItem> MenuCommand
        {
            get => _menuCommand;
            set => SetProperty(ref _menuCommand, value);
        }

        private DelegateCommand<MenuItem> _menuCommand;

        public virtual Style MenuStyle
        {
            get => _menuStyle;
            set => SetProperty(ref _menuStyle, value);
        }

        private Style _menuStyle;

        public virtual bool MenuEnabled
        {
            get => _menuEnabled;
            set => SetProperty(ref _menuEnabled, value);
        }

        private bool _menuEnabled;

        public virtual bool MenuChecked
        {
            get => _menuChecked;
            set => SetProperty(ref _menuChecked, value);
        }

        private bool _menuChecked;

        public virtual string MenuDescription
        {
            get => _menuDescription;
            set => SetProperty(ref _menuDescription, value);
        }

        private string _menuDescription;

        /// <summary>
        /// This is the only property that is not virtual, so a derived menu item cannot override
        /// it.
        /// </summary>
        public Brush MenuColor
        {
            get => _menuColor;
            set => SetProperty(ref _menuColor, value);
        }

        private Brush _menuColor;

        public virtual string MenuGroupName
        {
            get => _menuGroupName;
            set => SetProperty(ref _menuGroupName, value);
        }

        private string _menuGroupName;

        public virtual DelegateCommand<object> MenuAdvancedCommand
        {
            get => _menuAdvancedCommand;
            set => SetProperty(ref _menuAdvancedCommand, value);
        }

        private DelegateCommand<object> _menuAdvancedCommand;

        public virtual int MenuIndex
        {
            get => _menuIndex;
            set => SetProperty(ref _menuIndex, value);
        }

        private int _menuIndex;
    }
}
