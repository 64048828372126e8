/*
 * Backs one product entry on the support page. It holds the product data given at construction,
 * builds four support-site link items from two lookup tables keyed by link kind, and exposes the
 * product image and serial number for binding. After construction, callers choose which setters to
 * invoke: InitialSupportBtn for the links, SetImage for the picture, and either SetPlatformInfo or
 * SetDisplayInfo for the serial number. Each link item carries the shared OpenWebLinkCommand with
 * its URL as command data. Clicking opens the URL through the shell, then sends an analytics event
 * naming the matching link kind.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Enums;
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Properties;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using IXVEVO.Omen.SharedSettings.Events;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.Features.Services.Supports.Module.ViewModels
{
    public class SubPorductViewModel : BindableBase
    {
        #region Property

        private ObservableCollection<MenuItem> _supportCollection;
        public ObservableCollection<MenuItem> SupportCollection
        {
            get { return _supportCollection; }
            set { SetProperty(ref _supportCollection, value); }
        }
        private BitmapImage _productImage;
        public BitmapImage ProductImage
        {
            get { return _productImage; }
            set { SetProperty(ref _productImage, value); }
        }
        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetProperty(ref _serialNumber, value); }
        }
        private string _productDisplayName;
        public string ProductDisplayName
        {
            get { return _productDisplayName; }
            set { SetProperty(ref _productDisplayName, value); }
        }

        private bool _serialNumberVisibility;
        public bool SerialNumberVisibility
        {
            get { return _serialNumberVisibility; }
            set { SetProperty(ref _serialNumberVisibility, value); }
        }
        private DelegateCommand<string> _openWebLinkCommand;
        /// <summary>
        /// Created lazily on first read and then reused, so all link items share one command
        /// instance that passes their MenuData string to OpenWebLink.
        /// </summary>
        public DelegateCommand<string> OpenWebLinkCommand => _openWebLinkCommand ?? (_openWebLinkCommand = new DelegateCommand<string>(OpenWebLink));


        #endregion

        #region Param
        public ProductData Product;
        /// <summary>
        /// Path segments per link kind; OpenWebLink also searches the clicked URL for these values
        /// to recover which kind was clicked.
        /// </summary>
        private Dictionary<SupportWebLink, string> WebLinkTable = new Dictionary<SupportWebLink, string>
        {
            { SupportWebLink.Troubleshooting,        "product/troubleshooting"},
            { SupportWebLink.SecurityViruses,        "product/security-viruses"},
            { SupportWebLink.SoftwareDrivers,        "product/drivers"},
            { SupportWebLink.SetupUserGuides,        "product/setup-user-guides"},
            { SupportWebLink.ProductSpecifications,  "product/product-specs"},
            { SupportWebLink.AccountRegistration,    "product/account-registration"},
            { SupportWebLink.WarrantyRepair,         "product/warranty-repair"},
            { SupportWebLink.ToolDiagnostics,        "product/tools-dignostics"},
            { SupportWebLink.ContactHPSupport,       "contact/product"},
        };
        /// <summary>
        /// Display names per link kind; this table must hold every key passed to
        /// GetWebLinkMenuItem, or the lookup throws.
        /// </summary>
        private Dictionary<SupportWebLink, string> WebNameTable = new Dictionary<SupportWebLink, string>
        {
            { SupportWebLink.Troubleshooting,        Resources.Text_MyProduct_Link_1_Torubleshooting},
            { SupportWebLink.SecurityViruses,        Resources.Text_MyProduct_Link_2_SecurityViruses},
            { SupportWebLink.SoftwareDrivers,        Resources.Text_MyProduct_Link_3_SoftwareDrivers},
            { SupportWebLink.SetupUserGuides,        Resources.Text_MyProduct_Link_4_SetupUserGuides},
            { SupportWebLink.ProductSpecifications,  Resources.Text_MyProduct_Link_5_ProductSpecifications},
            { SupportWebLink.AccountRegistration,    Resources.Text_MyProduct_Link_6_AccountRegistration},
            { SupportWebLink.WarrantyRepair,         Resources.Text_MyProduct_Link_7_WarrantyRepair},
            { SupportWebLink.ToolDiagnostics,        Resources.Text_MyProduct_Link_8_ToolDiagnostics},
            { SupportWebLink.ContactHPSupport,       Resources.Text_MyProduct_Link_9_ContactHPSupport},
        };
        #endregion

        public SubPorductViewModel(ShowInfo data, ProductData info, bool isPlatform = true)
        {
            if (info == null)
                OMENEventSource.Log.Info($"SubPorductViewModel init    info == null.");

            // Stored even when null; GetWebLinkMenuItem then fails on Product.OID, and
            // InitialSupportBtn's catch leaves SupportCollection unchanged.
            Product = info;
        }
        #region public 
        public void InitialSupportBtn()
        {
            try
            {
                // Built in a local collection and assigned once, so the bound list changes in a
                // single notification; if any item fails, nothing is assigned.
                ObservableCollection<MenuItem> temp = new ObservableCollection<MenuItem>();
                temp.Add(GetWebLinkMenuItem(SupportWebLink.SoftwareDrivers));
                temp.Add(GetWebLinkMenuItem(SupportWebLink.Troubleshooting));
                temp.Add(GetWebLinkMenuItem(SupportWebLink.SetupUserGuides));
                temp.Add(GetWebLinkMenuItem(SupportWebLink.ContactHPSupport));
                SupportCollection = temp;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"SubPorductViewModel InitialSupportBtn {ex.ToString()}");
            }
        }

        public void SetImage(string imagePath)
        {
            try
            {
                // set icon source
                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
                string url = "pack://application:,,," + imagePath;
                ProductImage = new BitmapImage(new Uri(url));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"SubPorductViewModel SetImage    {ex.ToString()}.");
            }
        }

        public void SetPlatformInfo()
        {
            try
            {
                SerialNumber = DeviceSerialNumber.QuerySerialNumberInfo();
                // Visibility is raised only after the query returns; an exception skips both
                // assignments.
                SerialNumberVisibility = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SupportInfo ViewModel initial get product platform serial number exception. {ex.ToString()}");
            }
        }

        public void SetDisplayInfo(DisplayProductEnum type)
        {
            try
            {
                string str = string.Empty;
                // One handle per connected display of the requested type; their serial numbers are
                // joined one per line.
                var resList = AccessoryDisplayHelper.Instance.GetConnectedDisplayHandles(type);
                for (int i = 0; i < resList.Count; i++)
                {
                    var res = resList[i];
                    // The separator goes before every item but the first, e.g. two handles give
                    // S1, a newline, then S2, with no trailing newline.
                    if (i > 0)
                        str += "\n";
                    str += $"{AccessoryDisplayHelper.Instance.GetSerialNumber(res)}";
                }
                // With no connected displays the string stays empty, yet the serial number area is
                // still made visible.
                SerialNumber = str;
                SerialNumberVisibility = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SupportInfo ViewModel initial get product display name exception. {ex.ToString()}");
            }
        }
        #endregion

        #region private
        private MenuItem GetWebLinkMenuItem(SupportWebLink type, bool enabled = true)
        {
            MenuItem item = new MenuItem();
            item.MenuName = WebNameTable[type];
            // The URL is the base address, the table segment, "/details/" and the product OID,
            // e.g. SoftwareDrivers yields a path ending in product/drivers/details/ followed by
            // the OID.
            item.MenuData = "https://support.example/" + WebLinkTable[type] + "/details/" + Product.OID;
            // Every item shares the one lazily created command; only MenuData tells which link to
            // open.
            item.MenuCommand = OpenWebLinkCommand;
            item.MenuEnabled = enabled;
            OMENEventSource.Log.Info($"SupportInfo GetWebLinkMenuItem {type.ToString()}  {item.MenuData}.");
            return item;
        }

        private void OpenWebLink(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                OMENEventSource.Log.Info($"SupportInfo OpenWebLink Fail url = IsNullOrEmpty.");
            }
            try
            {
                // UseShellExecute lets the operating system open the URL with its default handler
                // instead of treating it as an executable path.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                OMENEventSource.Log.Info($"SupportInfo OpenWebLink Success url = {url}.");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"SupportInfo OpenWebLink Fail url = {url}.    {ex.ToString()}");
            }

            // GA
            try
            {
                // Analytics runs in its own try, so a failed send cannot undo or affect the launch
                // attempted above.
                string itemName = string.Empty;
                // There is no break, so if several segments occur in the URL, the last match in
                // table order wins; a URL containing product/drivers yields
                // softwaredriversclicked, and no match leaves itemName empty.
                foreach(var item in WebLinkTable)
                {
                    if(url.Contains(item.Value))
                    {
                        itemName = $"{item.Key.ToString().ToLower()}clicked";
                    }
                }
                // Strips dashes and spaces and lowercases, e.g. "AB-12 CD" becomes "ab12cd"; a
                // null QueryString passes null through.
                string serialNo = Product.QueryString?.Replace("-", "").Replace(" ", "").ToLower();

                SupportAnalytics.EventHit_MyProductClickAnalytics(itemName, serialNo);
                SupportAnalytics.ScreenViewHit(SupportAnalytics.SCREEN_HIT_VIDEOS).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"SupportInfo VideoControlViewModel SendGA Fail {ex.ToString()}");
            }
        }
        #endregion
    }
}
