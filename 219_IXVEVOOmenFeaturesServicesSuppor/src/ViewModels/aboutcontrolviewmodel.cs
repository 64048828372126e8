using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Enums;
using IXVEVO.Omen.Features.Services.Supports.Module.Events;
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Properties;
using IXVEVO.Omen.SharedSettings.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Supports.Module.ViewModels
{
    public class AboutControlViewModel : BindableBase
    {
        #region Property
        public ISupportInfoModel Model { get; set; }
        public IRegionManager RegionManager { get; set; }

        private ObservableCollection<IMenuItem> _aboutCollection;
        public ObservableCollection<IMenuItem> AboutCollection
        {
            get { return _aboutCollection; }
            set { SetProperty(ref _aboutCollection, value); }
        }

        private string _copyRightStr;
        public string CopyRightStr
        {
            get { return _copyRightStr; }
            set { SetProperty(ref _copyRightStr, value); }
        }

        private string _versionStr;
        public string VersionStr
        {
            get { return _versionStr; }
            set { SetProperty(ref _versionStr, value); }
        }
        #endregion
        #region Param
        /// <summary>
        /// Lookup from menu kind to item instance; UpdateData writes commands into these entries
        /// after they are already placed in AboutCollection.
        /// </summary>
        private Dictionary<AboutEnum, MenuItem> ItemTable = new Dictionary<AboutEnum, MenuItem>();

        /// <summary>
        /// Guards InitAboutBtns so that repeat visits to the About page keep the existing items
        /// instead of rebuilding them.
        /// </summary>
        bool Initialized = false;
        #endregion
        #region Public method
        public AboutControlViewModel(ISupportInfoModel model, IRegionManager regionManager)
        {
            Model = model;
            RegionManager = regionManager;

            // Copyright
            CopyRightStr = string.Format(Resources.Text_CopyRightString1, DateTime.Now.Year);

            // Event
            SharedSettingsEvents.PropertyPageScreenViewChangeEvent += PageNavigate;
        }
        #endregion
        #region private method
        /// <summary>
        /// Navigate View
        /// </summary>
        private void PageNavigate(object sender, string e)
        {
            OMENEventSource.Log.Info($"SupportInfo AboutControlViewModel PageNavigate {e}.");
            // Only the About sub-page tag triggers analytics and initialization; other tags are
            // just logged.
            if (e.Equals(Resources.Text_SubPageTag_About))
            {
                try
                {
                    SupportAnalytics.ScreenViewHit(SupportAnalytics.SCREEN_HIT_ABOUT).ConfigureAwait(false);
                    OMENEventSource.Log.Info($"SupportInfo AboutControlViewModel PageNavigate do about buttons. initialized {Initialized.ToString()}");
                    if (!Initialized)
                    {
                        InitAboutBtns();
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Info($"SupportInfo AboutControlViewModel PageNavigate {ex.ToString()}.");
                }
            }
        }

        /// <summary>
        /// Initial About Collection
        /// </summary>
        private void InitAboutBtns() 
        {
            // The flag is raised first, so later navigations skip this method whatever happens in
            // the steps below.
            Initialized = true;
            // init btns del default
            ItemTable = new Dictionary<AboutEnum, MenuItem>();
            ItemTable.Add(AboutEnum.ShowReleaseNote, new MenuItem() { MenuName = Resources.Text_About_WhatsNew });
            ItemTable.Add(AboutEnum.SendFeedback, new MenuItem() { MenuName = Resources.Text_About_SendFeedback });
            ItemTable.Add(AboutEnum.Privacy, new MenuItem() { MenuName = Resources.Text_About_Privacy });
            ItemTable.Add(AboutEnum.ContactHPSupport, new MenuItem() { MenuName = Resources.Text_About_UserManual });

            // The order of additions here is the display order, and each entry is the same object
            // held in ItemTable.
            AboutCollection = new ObservableCollection<IMenuItem>();
            AboutCollection.Add(ItemTable[AboutEnum.ShowReleaseNote]);
            AboutCollection.Add(ItemTable[AboutEnum.SendFeedback]);
            AboutCollection.Add(ItemTable[AboutEnum.Privacy]);
            AboutCollection.Add(ItemTable[AboutEnum.ContactHPSupport]);
            // Must run after the table is filled, since it indexes ItemTable by the keys coming
            // from Model.Args.
            UpdateData(Model.Args);
        }
        /// <summary>
        /// Update Args data
        /// </summary>
        private void UpdateData(SupportEventArgs args)
        {
            VersionStr = args.AppVersionStr;
            // A null AboutList leaves every item without command or data; only the version string
            // is set.
            if (args.AboutList != null)
            {
                foreach (var item in args.AboutList)
                {
                    var itemValue = item.Value;
                    // Indexing throws KeyNotFoundException for a key outside the four entries
                    // added earlier; the exception reaches PageNavigate's catch and is logged.
                    ItemTable[item.Key].MenuCommand = itemValue.MenuCommand;
                    ItemTable[item.Key].MenuData = itemValue.MenuData;
                }
            }
        }
        #endregion
    }
}
