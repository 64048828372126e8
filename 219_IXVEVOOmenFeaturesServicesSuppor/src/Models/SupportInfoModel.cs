/*
 * Holds the support data for the current set of devices: a DataConfigManager loaded for a list of
 * tags, and a lookup of product entries in it by tag and model string. The constructor loads data
 * for the single tag "common" and subscribes to the support pub/sub event. Each event stores its
 * arguments in Args and reloads the data with the platform and display tags. Every ResetVideoTags
 * call replaces DataObject with a new manager, so a reference taken earlier keeps pointing at the
 * previous one.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Events;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Models
{
    public class SupportInfoModel : ISupportInfoModel
    {

        public SupportInfoModel()
        {
            List<string> tags = new List<string>()
            {
                "common"
            };


            ResetVideoTags(tags);
            IXVEVO.Omen.Core.Common.Events.OmenPubSubEventBase<SupportsEvents<SupportEventArgs>, SupportEventArgs>.Instance.Subscribe(ArgsUpdate);

        }


        /// <summary>
        /// Null arguments are ignored and leave Args unchanged. Args is stored before the try, so
        /// it is kept even if reading DisplayData throws; in that case no reload happens and the
        /// old manager stays. Tags are not deduplicated here.
        /// </summary>
        private void ArgsUpdate(SupportEventArgs args)
        {
            Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo Model ArgsUpdate start");
            if (args == null)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo Model ArgsUpdate args == null, return");
                return;
            }

            Args = args;
            List<string> tags = new List<string>();

            List<ShowInfo> showInfos = new List<ShowInfo>();

            try
            {
                if (args.PlatformData != null)
                {
                    tags.Add(args.PlatformData.TagString);
                    showInfos.Add(args.PlatformData);
                }

                foreach (var info in args.DisplayData)
                {
                    tags.Add(info.TagString);
                    showInfos.Add(info);
                }

                ResetVideoTags(tags);


            }
            catch(Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo Model ArgsUpdate " + ex.ToString());
            }

            Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo Model ArgsUpdate done");
        }

        public DataConfigManager _dataObject;
        public DataConfigManager DataObject
        {
            get { return _dataObject; }
        }

        public ProductData _thisPlatform;
        public ProductData ThisPlatform
        {
            get { return _thisPlatform; }
        }

        public SupportEventArgs Args
        {
            get;
            set;
        }




        public List<ProductData> AttachPlatforms = new List<ProductData>();
        private List<string> FilterTags = new List<string>();

        /// <summary>
        /// Walks ProductLocal in order and returns the first product whose SSID IDs, and then whose
        /// Name, contain tag as a case-insensitive substring. An SSID hit returns at once when
        /// modelstring or ModelNumber is empty; otherwise modelstring must contain ModelNumber. On
        /// a mismatch the search moves on to the next SSID and then the name test. Example: tag
        /// "ab12", SSID "AB12-X", modelstring "Unit 15-ZZ" and ModelNumber "15-zz" return that
        /// product; with ModelNumber "17-zz" it falls through to the name test. Returns null when
        /// there is no manager or nothing matches.
        /// </summary>
        public ProductData GetProduct(string tag , string modelstring = "")
        {
            if (_dataObject == null)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info($"SupportInfo Model GetProduct({tag})  _dataObject == null");
                return null;
            }

            foreach(var data in _dataObject.ProductLocal)
            {
                if( data.SSIDs != null)
                {
                    foreach (var ssid in data.SSIDs)
                    {
                        if (ssid.ID.ToLower().Contains(tag.ToLower()))
                        {
                            if (!string.IsNullOrEmpty(modelstring) && !string.IsNullOrEmpty(data.ModelNumber))
                            {
                                if (!string.IsNullOrEmpty(data.ModelNumber))
                                {
                                    if (modelstring.ToLower().Contains(data.ModelNumber.ToLower()))
                                    {
                                        return data;
                                    }
                                }
                            }

                            else
                            {
                                return data;
                            }

                        }
                    }
                }
                
                if (data.Name.ToLower().Contains(tag.ToLower()))
                {
                    return data;
                }
            }

            return null;

        }

        /// <summary>
        /// Adds "common" to the caller's own list if it is missing, so the list passed in is
        /// changed. A new manager is built on every call, and its culture is taken from the calling
        /// thread's UI culture before InitLocalFile runs.
        /// </summary>
        public void ResetVideoTags(List<string> tags)
        {
            if (!tags.Contains("common"))
            {
                tags.Add("common");
            }

            _dataObject = new DataConfigManager();
            _dataObject.SetVideoTag(tags);

            var CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            _dataObject._theCulture = CurrentCulture;
            Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo Model Set culture " + _dataObject._theCulture.ToString() + ".");
            _dataObject.InitLocalFile();
        }

        /// <summary>
        /// Returns true on every path; the system id only decides whether it joins a local tag
        /// list, and empty ids and "unknown" in any case are skipped.
        /// </summary>
        public bool CheckVideoDataExits()
        {
            string id = DeviceModel.ThisSystemID;
            _ = string.Empty;

            List<string> strings = new List<string>()
            {
                "common"
            };
            if (!string.IsNullOrEmpty(id) && !id.ToLower().Equals("unknown"))
            {
                strings.Add(id);
            }



            return true;
        }

    }
}
