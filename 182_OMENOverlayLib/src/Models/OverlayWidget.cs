/*
 * Wraps one loaded widget plugin so WPF bindings can use it. Identity, names, icons, setting and
 * order are read straight from the plugin on every access. Shown state, active state and the two
 * icon states are held locally and raise PropertyChanged. Lock and location changes come in
 * through two callback methods that only forward their arguments to the matching events.
 */
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace OMENOverlayLib.Models
{
    public class OverlayWidget : INotifyPropertyChanged, IComparable<OverlayWidget>
    {
        private OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin _plugin;
        private bool _isShown;
        private bool _isActive;
        private ImageSource _iconV2_Selected;
        private ImageSource _iconV2_Unselected;
        private DelegateCommand<object> _menuObjCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The plugin is stored as given, and every pass-through property below dereferences it, so
        /// a null plugin makes them throw on first read.
        /// </summary>
        public OverlayWidget(OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin plugin)
        {
            this._plugin = plugin;
        }

        public OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin Plugin => this._plugin;

        public string Category => this.Plugin.Category;

        public string ID => this.Plugin.ID;

        public string GA_ID => this.Plugin.GA_ID;

        public string DisplayName => this.Plugin.DisplayName;

        public string WindowTitleName => this.Plugin.WindowTitleName;

        public string SettingTitleName => this.Plugin.SettingTitleName;

        public string UWPPFN => this.Plugin.UWPPFN;

        /// <summary>
        /// Each icon property reads the plugin's icon object and then its Source on every access;
        /// nothing is cached here.
        /// </summary>
        public ImageSource Icon => this.Plugin.Icon.Source;

        public ImageSource IconV2 => this.Plugin.IconV2.Source;

        public ImageSource IconV2_Black => this.Plugin.IconV2_Black.Source;

        public OMENOverlay.OverlayPluginCommon.OverlayWidgetSetting Setting => this.Plugin.Setting;

        public int Order => this.Plugin.Order;

        public bool IsShown
        {
            get => this._isShown;
            set
            {
                // The check skips the event when the value is unchanged, so assigning the same
                // state again triggers no binding updates.
                if(this._isShown != value)
                {
                    this._isShown = value;
                    this.OnPropertyChanged("IsShown");
                }
            }
        }

        public bool IsActive
        {
            get => this._isActive;
            set
            {
                if(this._isActive != value)
                {
                    this._isActive = value;
                    this.OnPropertyChanged("IsActive");
                }
            }
        }

        public ImageSource IconV2_Selected
        {
            get => this._iconV2_Selected;
            set
            {
                // ImageSource is compared by reference, so a different but identical image still
                // raises the event.
                if(this._iconV2_Selected != value)
                {
                    this._iconV2_Selected = value;
                    this.OnPropertyChanged("IconV2_Selected");
                }
            }
        }

        public ImageSource IconV2_Unselected
        {
            get => this._iconV2_Unselected;
            set
            {
                if(this._iconV2_Unselected != value)
                {
                    this._iconV2_Unselected = value;
                    this.OnPropertyChanged("IconV2_Unselected");
                }
            }
        }

        public virtual DelegateCommand<object> MenuObjCommand
        {
            get => this._menuObjCommand;

            // Unlike the other setters, this one raises PropertyChanged on every assignment, even
            // when the same command is set again.
            set
            {
                this._menuObjCommand = value;
                this.OnPropertyChanged("MenuObjCommand");
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name when name is omitted; the setters
        /// above pass it explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public delegate void LockChangedHandler(string id, bool locked);

        public event LockChangedHandler LockChanged;

        /// <summary>
        /// Forwards to LockChanged subscribers; with none attached, the call does nothing.
        /// </summary>
        public void LockChangedCallback(string id, bool locked)
        {
            LockChanged?.Invoke(id, locked);
        }

        public delegate void LocationChangedHandler(string id, double x, double y);

        public event LocationChangedHandler LocationChanged;

        /// <summary>
        /// Forwards the widget ID and the new coordinates to LocationChanged subscribers, or does
        /// nothing if there are none.
        /// </summary>
        public void LocationChangedCallback(string id, double x, double y)
        {
            LocationChanged?.Invoke(id, x, y);
        }

        /// <summary>
        /// Orders widgets by their plugin's Order, and a null argument counts as smaller, so nulls
        /// sort first. Example: Order 3 compared with Order 1 gives a positive result, which places
        /// the Order 1 widget earlier.
        /// </summary>
        public int CompareTo(OverlayWidget comparePart)
        {
            // A null value means that this object is greater.
            if (comparePart == null)
            {
                return 1;
            }
            else
                return this.Order.CompareTo(comparePart.Order);
        }
    }
}
