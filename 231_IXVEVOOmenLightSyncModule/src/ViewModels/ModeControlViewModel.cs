/*
 * Supplies the mode menu for the light sync view and switches the mode content region when a mode
 * is picked. The Static, Animation and Off menu items are built lazily and share one command. Each
 * item passes its LightingMode name as data. The command parses that name and asks the region
 * manager to navigate the content region to the matching view.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.LightSyncModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.LightSyncModule.ViewModels
{
    public class ModeControlViewModel : BindableBase
    {

        #region Public Properties

        public string ModeMenuLabel
        {
            get { return Core.UI.Common.Properties.Resources.Text_Mode; }
            // The label always comes from the shared resources, and assignments are ignored.
            set { }
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                if (_modeMenuCollection == null)
                {
                    // MenuData holds the enum name that LightSyncModeMenuClick parses back into a
                    // LightingMode.
                    _modeMenuCollection = new ObservableCollection<IMenuItem>() { new MenuItem() { MenuName = Core.UI.Common.Properties.Resources.Text_Static, MenuCommand = ModeMenuClickCommand, MenuData = LightingMode.Static.ToString(), MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuGroupName = "LightSyncMode" },
                                                                   new MenuItem() { MenuName = Core.UI.Common.Properties.Resources.Text_Animation, MenuCommand = ModeMenuClickCommand, MenuData = LightingMode.Animation.ToString(), MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuGroupName = "LightSyncMode" },
                                                                   new MenuItem() { MenuName = Core.UI.Common.Properties.Resources.Text_Off, MenuCommand = ModeMenuClickCommand, MenuData = LightingMode.Off.ToString(), MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style, MenuGroupName = "LightSyncMode" } };
                }

                return _modeMenuCollection;
            }
        }


        private ObservableCollection<IMenuItem> _modeMenuCollection;

        #endregion


        #region DelegateCommand

        private DelegateCommand<string> _modeMenuClickCommand;

        /// <summary>
        /// Created on first use, so all three menu items receive the same command instance.
        /// </summary>
        private DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(LightSyncModeMenuClick));

        #endregion


        #region Private Fields

        private IRegionManager _regionManager;

        #endregion


        private void LightSyncModeMenuClick(string obj)
        {
            // Enum.Parse throws for names that are not LightingMode members, but the menu only
            // passes the three names set above.
            var lightingMode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);

            var viewName = string.Empty;
            switch (lightingMode)
            {
                // Static maps to the StaticModeControl view name used for the mode content region.
                case LightingMode.Static: viewName = Const.ControlName.StaticModeControlName; break;
                case LightingMode.Animation: break;
                case LightingMode.Off: break;
            }

            _regionManager.RequestNavigate(Const.Regions.ModeContent, viewName);
        }


        

        #region Constructor

        public ModeControlViewModel(ILightSyncControlModel lightSyncControlModel, IRegionManager regionManager)
        {
            // The region manager is kept for the navigation done in LightSyncModeMenuClick.
            _regionManager = regionManager;
        }


        #endregion
    }
}
