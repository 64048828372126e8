/*
 * A view-model for one mouse button in the macro view. It accepts a dragged macro item with the
 * same rules as the keyboard version: add this button's name to AppliedButtons when there are
 * fewer than three, then publish AssignMacro and report the count to analytics, or publish
 * AssignFailed when the list is full. It also carries layout values (right, top, width, height,
 * background, visibility) for placing its menu, a Type, display and text styles, and a click
 * command supplied from outside. AssignDefault only publishes AssignDefault with the Key, leaving
 * MacrokeyData and the styles for listeners to change.
 */
using System.Linq;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows.Media;
using System.Windows;


namespace IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro
{
    public class AccessoryMouseMacrosMkey : BindableBase, IDropableItem
    {
        private double _menuRight;
        private double _menuTop;
        private double _menuWidth;
        private double _menuHeight;
        /// <summary>
        /// The menu starts visible. The other layout values stay at zero or null until a caller
        /// sets them.
        /// </summary>
        private bool _menuVisibility = true;
        private SolidColorBrush _menuBackgroundColor;

        private AccessoryMacroPhysicalButton _key;
        private MKey _type;
        private AccessoryMacroItem _macrokeyData;
        private Style _viewModelDisplayStyle;
        public DelegateCommand<object> _mKeyButtonClickCommand;
        private Style _assignTextStyle;
        /// <summary>
        /// Maximum number of buttons one macro item may list; a button that is already present is
        /// never counted against it.
        /// </summary>
        private const int MaxAssignment = 3;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Each setter goes through SetProperty, so PropertyChanged fires only when the value
        /// actually changes.
        /// </summary>
        public double MenuRight { get { return _menuRight; } set { this.SetProperty(ref _menuRight, value); } }
        public double MenuTop { get { return _menuTop; } set { this.SetProperty(ref _menuTop, value); } }
        public double MenuWidth { get { return _menuWidth; } set { this.SetProperty(ref _menuWidth, value); } }
        public double MenuHeight { get { return _menuHeight; } set { this.SetProperty(ref _menuHeight, value); } }
        public SolidColorBrush MenuBackgroundColor { get { return _menuBackgroundColor; } set { this.SetProperty(ref _menuBackgroundColor, value); } }
        public AccessoryMacroPhysicalButton Key
        {
            get => _key;
            set => SetProperty(ref _key, value);
        }

        public MKey Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public AccessoryMacroItem MacrokeyData
        {
            get => _macrokeyData;
            set => SetProperty(ref _macrokeyData, value);
        }

        public Style ViewModelDisplayStyle
        {
            get => _viewModelDisplayStyle;
            set => SetProperty(ref _viewModelDisplayStyle, value);
        }

        /// <summary>
        /// This property writes the field directly and raises no change notification, so the
        /// command should be assigned before the view binds to it.
        /// </summary>
        public DelegateCommand<object> MKeyButtonCommand { get { return _mKeyButtonClickCommand; } set { _mKeyButtonClickCommand = value; } }

        public Style AssignTextStyle
        {
            get => _assignTextStyle;
            set => SetProperty(ref _assignTextStyle, value);
        }

        public bool MenuVisibility
        {
            get => _menuVisibility;
            set => SetProperty(ref _menuVisibility, value);
        }

        public AccessoryMouseMacrosMkey(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Example: an item listing "A" and "B" dropped here adds this key's name, making three,
        /// and publishes AssignMacro. With three names already listed and this key not among them,
        /// the method publishes AssignFailed with Key and stops.
        /// </summary>
        public void UpdateMacroItem(AccessoryMacroItem macroItem)
        {
            if (macroItem == null)
            {
                return;
            }

            if (macroItem.AppliedButtons == null)
            {
                macroItem.AppliedButtons = new System.Collections.ObjectModel.ObservableCollection<string>();
            }

            var buttonName = Key.ToString();
            // A duplicate drop is not an error: it skips the add and falls through to publish
            // AssignMacro again.
            if (!macroItem.AppliedButtons.Contains(buttonName))
            {
                if (macroItem.AppliedButtons.Count < MaxAssignment)
                {
                    macroItem.AppliedButtons.Add(buttonName);
                }
                else
                {
                    // ErrorHandle
                    OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(new UpdateMacroListEventArgs { Command = Commands.AssignFailed, Data = Key });
                    // Returning here keeps analytics from recording a failed assignment.
                    return;
                }
            }
            OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(new UpdateMacroListEventArgs { Command = Commands.AssignMacro, Data = macroItem });
            // Reports the list size after the add, e.g. "2" once a second button has been
            // assigned.
            MacroModel.PostResordStatuc_DragAssigned(macroItem.AppliedButtons.Count.ToString(), _analyticsService);
        }

        /// <summary>
        /// Publishes the reset request only; subscribers decide what changes for this Key.
        /// </summary>
        public void AssignDefault(AccessoryMacroItem selectedMacroItem)
        {
            OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(new UpdateMacroListEventArgs { Command = Commands.AssignDefault, Data = Key });
        }

        #region IDropableItem

        /// <summary>
        /// Supported data type for key drop in MKeys
        /// </summary>
        public System.Type SupportedDataType { get { return typeof(AccessoryMacroItem); } }

        /// <summary>
        /// The type argument is not consulted. A non-macro payload becomes null and the update
        /// returns at once.
        /// </summary>
        public void Drop(System.Type type, object data)
        {
            this.UpdateMacroItem(data as AccessoryMacroItem);
        }
        #endregion
    }
}
