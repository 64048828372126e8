/*
 * Builds the my-product support page whenever the shared settings raise a page-change event naming
 * that page. The model's stored SupportEventArgs become one menu entry and one SubPorductViewModel
 * for each product the model can match. The platform and display tags reload the model first, and
 * then each ShowInfo is looked up with GetProduct and wrapped. Menu entries and detail view models
 * share string index keys, so selecting an entry runs ProductSelectCommand with its key and swaps
 * ProductDetailVM. The first entry is selected after each rebuild.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Events;
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Supports.Module.ViewModels
{
    public class SupportInfoControlViewModel : BindableBase
    {
        public ISupportInfoModel Model { get; set; }
        public IRegionManager RegionManager { get; set; }

        private ObservableCollection<MenuItem> _multiProductsCollection;
        public ObservableCollection<MenuItem> MultiProductsCollection
        {
            get { return _multiProductsCollection; }
            set 
            {
                // IsMultiProducts is true only for two or more entries, and it is updated before
                // the collection, so it is already current when the collection change is raised.
                if (value.Count > 1)
                {
                    IsMultiProducts = true;
                }
                else
                {
                    IsMultiProducts = false;
                }
                SetProperty(ref _multiProductsCollection, value); 
            }
        }

        /// <summary>
        /// Starts true, so before the first rebuild the view treats the page as multi-product.
        /// </summary>
        public bool _isMultiProducts = true;
        public bool IsMultiProducts
        {
            get { return _isMultiProducts; }
            set { SetProperty(ref _isMultiProducts, value); }
        }

        private SubPorductViewModel _productDetailVM;
        public SubPorductViewModel ProductDetailVM
        {
            get { return _productDetailVM; }
            set { SetProperty(ref _productDetailVM, value); }
        }

        private DelegateCommand<string> _productSelectCommand;
        public DelegateCommand<string> ProductSelectCommand
        {
            // Created on first read and shared by every menu entry; its parameter is the entry's
            // MenuData page index.
            get => _productSelectCommand ?? (_productSelectCommand = new DelegateCommand<string>(ShowProductInfo));
        }


        /// <summary>
        /// Maps "0", "1" and so on to detail view models. Keys come from the count at creation, so
        /// they follow the order in which entries are added to the menu collection.
        /// </summary>
        private Dictionary<string, SubPorductViewModel> SubPageVM = new Dictionary<string, SubPorductViewModel>();

        public SupportInfoControlViewModel(ISupportInfoModel model, IRegionManager regionManager)
        {
            Model = model;
            RegionManager = regionManager;

            // PageNavigate runs for every page change and checks the page tag itself.
            SharedSettings.Events.SharedSettingsEvents.PropertyPageScreenViewChangeEvent += PageNavigate;
        }


        private void PageNavigate(object sender , string e)
        {
            Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo SupportInfoControlViewModel PageNavigate " + e);
            // Each visit to the my-product page sends a screen-view hit without awaiting it and
            // then rebuilds from Model.Args; nothing is rebuilt while Args is still null.
            if (e.Equals(Properties.Resources.Text_SubPageTag_MyProduct))
            {
                try
                {

                    SupportAnalytics.ScreenViewHit("/myproduct.support").ConfigureAwait(false);


                    Core.Common.Utilities.OMENEventSource.Log.Info($"SupportInfo SupportInfoControlViewModel PageNavigate do platform datas args ready??{Model.Args != null}.");

                    if (Model.Args != null)
                    {
                        UpdateData(Model.Args);
                    }

                }
                catch (Exception ex)
                {

                    Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo SupportInfoControlViewModel PageNavigate " + ex.ToString() + ".");
                }
            }
        }

        /// <summary>
        /// When support is not to be shown, the model is reset to the "common" tag only, and the
        /// existing menu and detail view stay as they are.
        /// </summary>
        private void UpdateData(SupportEventArgs args)
        {
            
            if (!args.IsNeedToShowSupport)
            {
                Model.ResetVideoTags(new List<string>());
                return;
            }

            // A fresh dictionary restarts the page keys at "0" for this rebuild.
            SubPageVM = new Dictionary<string, SubPorductViewModel>();
            ObservableCollection<MenuItem> temp = new ObservableCollection<MenuItem>();

            List<string> tagstrings = new List<string>();

            List<ShowInfo> infolist = new List<ShowInfo>();

            if (args.PlatformData != null)
            {
                // Tags are deduplicated, so a platform and a display that share a tag add it only
                // once.
                if (!tagstrings.Contains(args.PlatformData.TagString))
                {
                    tagstrings.Add(args.PlatformData.TagString);
                }

                infolist.Add(args.PlatformData);
            }


            foreach (ShowInfo info in args.DisplayData)
            {
                if (!tagstrings.Contains(info.TagString))
                {
                    tagstrings.Add(info.TagString);
                }

                infolist.Add(info);
            }

            // The reload has to come before the GetProduct calls below, which search the manager
            // it builds.
            Model.ResetVideoTags(tagstrings);

            Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData platform data " + args.PlatformData?.Name + ".");

            if (args.PlatformData != null)
            {
                try
                {
                    // Only the platform lookup passes ModelString; displays pass an empty string,
                    // so they match on the first SSID or name hit.
                    ProductData linkInfo = Model.GetProduct(args.PlatformData.TagString, args.ModelString);

                    // A null result (no match or no OID) adds no menu entry, and an exception
                    // skips only this product.
                    MenuItem sub = GetSubProductVM(args.PlatformData, linkInfo);
                    Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData Add platform data " + sub?.MenuName + ".");

                    if (sub != null)
                    {
                        temp.Add(sub);
                    }
                }
                catch (Exception ex)
                {
                    Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData Add platform data " + ex.ToString() + ".");
                }
            }


            if (args.DisplayData.Count > 0)
            {
                foreach (ShowInfo showInfo in args.DisplayData)
                {
                    try
                    {
                        ProductData linkInfo = Model.GetProduct(showInfo.TagString, "");

                        MenuItem sub = GetSubProductVM(showInfo, linkInfo);
                        Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData Add display data " + sub?.MenuName + ".");
                        if (sub != null)
                        {
                            temp.Add(sub);
                        }
                    }
                    catch (Exception ex)
                    {
                        Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData Add display data " + ex.ToString() + ".");
                    }
                }
            }



            try
            {
                // If no product matched, the collection is empty, so indexing [0] throws and is
                // logged, and ProductDetailVM keeps the view model from the previous rebuild.
                MultiProductsCollection = temp;
                MultiProductsCollection[0].MenuChecked = true;

                ShowProductInfo("0");
            }
            catch (Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("Support Module UpdateData set selection index error " + ex.ToString() + ".");
            }

            



        }

        /// <summary>
        /// Returns null without using up a page index when either input is null or the product has
        /// no OID. Otherwise the new view model is keyed by the current dictionary count. A Type
        /// other than None sets display details, and None sets platform details.
        /// </summary>
        private MenuItem GetSubProductVM(ShowInfo showInfo, ProductData linkInfo)
        {
            if (showInfo == null || linkInfo == null)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info($"Support Module GetSubProductVM showInfo == null({showInfo == null}) || linkInfo == null({linkInfo == null}).");
                return null;
            }

            if (string.IsNullOrEmpty(linkInfo.OID))
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("Support Module GetSubProductVM OID error.");
                return null;
            }


            string pageIndex = SubPageVM.Count.ToString();
            Core.Common.Utilities.OMENEventSource.Log.Info("Support Module GetSubProductVM index:" + pageIndex + ".");

            SubPorductViewModel subVM = new SubPorductViewModel(showInfo, linkInfo , true);
            subVM.SetImage(showInfo.ImagePath);
            subVM.InitialSupportBtn();
            subVM.ProductDisplayName = showInfo.Name;

            if (showInfo.Type != Core.Model.DataStructure.AccessoryMonitor.Enums.DisplayProductEnum.None)
            {
                subVM.SetDisplayInfo(showInfo.Type);
            }

            else
            {
                subVM.SetPlatformInfo();
            }



            MenuItem sub = new MenuItem();
            sub.MenuName = showInfo.Name;
            sub.MenuData = pageIndex;
            sub.MenuCommand = ProductSelectCommand;

            SubPageVM.Add(pageIndex, subVM);

            return sub;


        }

        /// <summary>
        /// Looks the key up directly; a key missing from SubPageVM throws KeyNotFoundException.
        /// </summary>
        private void ShowProductInfo(string obj)
        {
            Core.Common.Utilities.OMENEventSource.Log.Info("Support Module ShowProductInfo set selection index " + obj + ".");
            ProductDetailVM = SubPageVM[obj];
        }
    }
}
