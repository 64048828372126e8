/*
 * Lighting board connection panel that builds one toggle item per board port, two by default and a
 * third for the CustomRGB lighting type, plus a help tooltip whose learn-more link depends on the
 * device. Clicking a port's area makes it the single checked item and reports its name through the
 * zone callback. Clicking its switch reports the port's MenuEnabled value through the connection
 * callback. Both callbacks are supplied to the constructor, and SetConnectionState lets the owner
 * push a port's state back into MenuEnabled.
 */
using IXVEVO.Omen.ArticunoLightingModule.Properties;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static IXVEVO.Omen.Core.UI.Common.ViewModels.TooltipControlViewModel;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    /// <summary>
    /// ViewModel representing the lighting board connections
    /// </summary>
    public class LightingConnectionViewModel : BindableBase
    {
        private LightingType _lightingType;
        private ZoneChangedEvent _zoneChangedEvent;
        private ConnectionChangedEvent _connectionChangedEvent;
        private ObservableCollection<IMenuItem> _lightingConnectionCollection;
        private TooltipControlViewModel _lightingConnectionTooltipVM;

        protected DelegateCommand<string> _switchClickCommand;

        protected DelegateCommand<Object> _zoneAreaClickCommand;

        private string _linkAddress = string.Empty;
        private string _arti_Link = "https://support.example/product/desktop-a/manuals";
        private string _articuno_Link = "https://support.example/product/desktop-b/manuals";


        /// <summary>
        /// Initializes a new instance of the LightingConnectionViewModel class
        /// </summary>        
        public LightingConnectionViewModel(LightingType lightingType, ZoneChangedEvent zoneChangedEvent, ConnectionChangedEvent connectionChangedEvent)
        {
            // The lighting type must be stored before the collection is built, because
            // GetLightingConnectionCollection reads it to decide on the third port.
            _lightingType = lightingType;
            // The Articuno link is used when IsArticuno is true and the Arti link otherwise. The
            // choice is fixed for the object's lifetime because the tooltip receives it only once,
            // here.
            _linkAddress = ArticunoLightingHelper.IsArticuno ? _articuno_Link : _arti_Link;
            LightingConnectionCollection = GetLightingConnectionCollection();
            LightingConnectionTooltipVM = new TooltipControlViewModel(Resources.Text_LightingBoardToolTip, PopMsgType.General, null, Resources.Text_LearnMore,_linkAddress , "LightingZonesConnectionsTip");
            // Adding to the null fields leaves each one holding just the supplied delegate. A null
            // argument leaves the field null, and the later invocation in ZoneAreaClick or
            // SwitchClick would then throw a NullReferenceException.
            _zoneChangedEvent += zoneChangedEvent;
            _connectionChangedEvent += connectionChangedEvent;
        }

        public TooltipControlViewModel LightingConnectionTooltipVM
        {
            get => _lightingConnectionTooltipVM;
            set { SetProperty(ref _lightingConnectionTooltipVM, value); }
        }

        
        /// <summary>
        /// Commands are created on first read. Building the collection in the constructor reads
        /// them, so every item shares these same two instances.
        /// </summary>
        public DelegateCommand<string> SwitchClickCommand =>
            _switchClickCommand ?? (_switchClickCommand = new DelegateCommand<string>(SwitchClick));
        public DelegateCommand<Object> ZoneAreaClickCommand =>
            _zoneAreaClickCommand ?? (_zoneAreaClickCommand = new DelegateCommand<Object>(ZoneAreaClick));

        private void ZoneAreaClick(object obj)
        {
            // The command parameter is expected to be mouse button event args whose source element
            // has a MenuItem as its DataContext; the port is then looked up again by MenuName in
            // the collection.
            FrameworkElement obj1 = ((System.Windows.Input.MouseButtonEventArgs)obj).Source as FrameworkElement;
            IMenuItem obj2 = obj1.DataContext as MenuItem;
            // All items are unchecked before the match is checked, so exactly one port stays
            // checked. First throws if no item has the clicked name.
            foreach (IMenuItem item in LightingConnectionCollection)
            {
                item.MenuChecked = false;
            }
            IMenuItem cItem = LightingConnectionCollection.Where(i => i.MenuName == obj2.MenuName).First();
            cItem.MenuChecked = true;
            _zoneChangedEvent(cItem.MenuName);
        }

        /// <summary>
        /// Gets or sets the collection of chassis connection
        /// </summary>
        public ObservableCollection<IMenuItem> LightingConnectionCollection
        {
            get { return _lightingConnectionCollection; }
            set { SetProperty(ref _lightingConnectionCollection, value); }
        }

        /// <summary>
        /// Looks up the port by MenuName, for example "2", and stores the state in MenuEnabled. A
        /// name with no matching port, such as "3" for a lighting type other than CustomRGB, is
        /// ignored.
        /// </summary>
        public void SetConnectionState(string name, bool state)
        {
            var ite = LightingConnectionCollection.Where(i => i.MenuName == name).FirstOrDefault();
            if (ite != null)
            {
                ite.MenuEnabled = state;
            }            
        }

        private ObservableCollection<IMenuItem> GetLightingConnectionCollection()
        {
            const string GROUPNAME = "lightingBoardConnection";
            ObservableCollection<IMenuItem> zoneButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuName = "1", MenuChecked = true, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuCommand = SwitchClickCommand, MenuObjCommand = ZoneAreaClickCommand, MenuVisibility = true,MenuAutomationId="LightingZonesConnections1",MenuAutomationId2="LightingZonesConnections1None",MenuAutomationId3="LightingZonesConnections1Installed" },
                new MenuItem { MenuName = "2", MenuChecked = false, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuCommand = SwitchClickCommand, MenuObjCommand = ZoneAreaClickCommand,MenuVisibility = true,MenuAutomationId="LightingZonesConnections2",MenuAutomationId2="LightingZonesConnections2None",MenuAutomationId3="LightingZonesConnections2Installed" },                
            };
            // Only CustomRGB gets the third port; port 1 starts checked and the others do not.
            if (_lightingType == LightingType.CustomRGB)
            {
                zoneButtonCollection.Add(new MenuItem { MenuName = "3", MenuChecked = false, MenuEnabled = true, MenuGroupName = GROUPNAME, MenuCommand = SwitchClickCommand, MenuObjCommand = ZoneAreaClickCommand,MenuVisibility = true,MenuAutomationId="LightingZonesConnections3",MenuAutomationId2="LightingZonesConnections3None",MenuAutomationId3="LightingZonesConnections3Installed" });
            }

            return zoneButtonCollection;
        }

        public delegate void ConnectionChangedEvent(bool connectionState);

        /// <summary>
        /// Reports only the port's current MenuEnabled value, not its name, so from this call alone
        /// the receiver cannot tell which port was switched.
        /// </summary>
        private void SwitchClick(string obj)
        {
            IMenuItem cItem = LightingConnectionCollection.Where(i => i.MenuName == obj).First();
            _connectionChangedEvent(cItem.MenuEnabled);
        }

        public delegate void ZoneChangedEvent(string zoneName);
    }
}
