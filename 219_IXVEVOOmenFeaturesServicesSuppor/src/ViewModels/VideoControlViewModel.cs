/*
 * Fills the support videos page and describes each video entry. On the first visit to the videos
 * page, the view model takes the videos for the model's culture, appends the en-US videos not
 * already present, and turns each into a VideoMenuItem. Each item carries a watch link and a
 * preview image, which is reused from the local cache or downloaded. VideoMenuItem tracks whether
 * its image file exists and opens its link through the shell when its command runs.
 */
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using IXVEVO.Omen.Features.Services.Supports.Utility.Utility;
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
    public class VideoControlViewModel : BindableBase
    {

        public ISupportInfoModel Model { get; set; }
        public IRegionManager RegionManager { get; set; }


        private ObservableCollection<VideoMenuItem> _videoCollection;
        public ObservableCollection<VideoMenuItem> VideoCollection
        {
            get { return _videoCollection; }
            set { SetProperty(ref _videoCollection, value); }
        }




        public VideoControlViewModel(ISupportInfoModel model, IRegionManager regionManager)
        {
            this.Model = model;
            RegionManager = regionManager;
            // The image cache folder is fixed here from the DataObject present at construction,
            // with one subfolder per culture name such as "fr-FR"; a later ResetVideoTags does not
            // change it.
            _videoImageRoot = System.IO.Path.Combine(Model.DataObject.SHARE_DATA_CACHE_FOLDER, Model.DataObject._theCulture.Name);
            SharedSettings.Events.SharedSettingsEvents.PropertyPageScreenViewChangeEvent += PageNavigate;
        }



        /// <summary>
        /// Set before InitialVideoBtn runs, so the list is built at most once per instance, even if
        /// that call throws.
        /// </summary>
        bool Initialized = false;

        string _videoImageRoot = string.Empty;

        private void PageNavigate(object sender, string e)
        {
            Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel PageNavigate " + e);
            if (e.Equals(Properties.Resources.Text_SubPageTag_Videos))
            {
                try
                {

                    SupportAnalytics.ScreenViewHit("/videos.support").ConfigureAwait(false);


                    Core.Common.Utilities.OMENEventSource.Log.Info($"SupportInfo VideoControlViewModel PageNavigate initialized { Initialized}.");

                    if (Initialized == false)
                    {
                        Initialized = true;
                        InitialVideoBtn();
                    }
                }
                catch (Exception ex)
                {
                    Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel PageNavigate " + ex.ToString()+ ".");
                }
            }
        }


        /// <summary>
        /// True when the policy country code is "CN" or the culture is zh-CN (case ignored for the
        /// culture only); both checks always run.
        /// </summary>
        private bool ShowChinaUrl()
        {
            bool chinaCode = IXVEVO.Omen.Core.Common.CloudService.PolicyService._countryCodeStatic.Equals("CN");
            bool culChina = Model.DataObject._theCulture.Name.Equals("zh-CN", StringComparison.OrdinalIgnoreCase);
            return chinaCode | culChina;
        }


        /// <summary>
        /// Returns null if any step throws. Data is assigned before ImgUrl is read, because the
        /// ImgUrl getter builds its default from Data.YTID.
        /// </summary>
        async Task<VideoMenuItem> GetVideoMenuItem(VideoDataLight2 data)
        {
            VideoMenuItem res = new VideoMenuItem();

            try
            {
                res.MenuName = data.Title;
                res.MenuDescription = data.Desc;
                res.MenuData = "https://www.youtube.com/watch?v=" + data.YTID;

                res.MenuCommand = new DelegateCommand<string>(res.OpenWebLink);
                res.Data = data;

                res.SavePath = _videoImageRoot;
                // Setting MenuImage checks for the cached file, so an image already on disk marks
                // the item ready and skips the download below.
                res.MenuImage = System.IO.Path.Combine(_videoImageRoot, (data.CID) + ".jpg");

                // In the China case a non-empty CNUrl replaces the watch link, and a CNImg that
                // does not point at i.ytimg becomes the image source. Otherwise the item is marked
                // ready with no preview, which overrides the cache check so that no download is
                // tried.
                if (ShowChinaUrl())
                {
                    if (!string.IsNullOrEmpty(data.CNUrl))
                    {
                        res.MenuData = data.CNUrl;
                        Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel GetVideoMenuItem  use brightcove url " + res.MenuData);
                    }

                    if (!string.IsNullOrEmpty(data.CNImg) && !data.CNImg.Contains("i.ytimg"))
                    {
                        res.ImgUrl = data.CNImg;
                        Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel GetVideoMenuItem  use brightcove imgurl " + res.ImgUrl);
                    }

                    else
                    {
                        res.IsImageReady = true;
                        res.NoPreviewImg = true;
                    }
                }

                else
                {
                    Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel GetVideoMenuItem  use youtube url " + res.MenuData + "  " + res.ImgUrl);
                }

                Core.Common.Utilities.OMENEventSource.Log.Info($"SupportInfo VideoControlViewModel GetVideoMenuItem  {data.CID}  result.IsImageReady {res.IsImageReady}.");


                // The download uses ImgUrl, which falls back to the hqdefault thumbnail for the
                // YouTube id. The returned path goes back through the MenuImage setter, which
                // decides readiness from whether the file exists. After ConfigureAwait(false),
                // this line may run off the UI thread.
                if (!res.IsImageReady)
                {
                    string path = await VideoDataUtilityV2.SaveImageFromWeb(res.Data.CID, res.ImgUrl, res.SavePath).ConfigureAwait(false);
                    res.MenuImage = path;
                }



            }
            catch(Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel GetVideoMenuItem    " + ex.ToString() + ".");
                return null;
            }

            return res;
        }

        /// <summary>
        /// Culture videos come first, then the en-US videos that the comparer finds missing from
        /// them. Example: a culture list A, B and an en-US list A, C give A, B, C.
        /// </summary>
        public void InitialVideoBtn()
        {
            try
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel InitialVideoBtn().");

                var productLocal = Model.DataObject.ProductLocal;
                var theCulture = Model.DataObject._theCulture;

                var videos = Model.DataObject.GetAllVideos_ByCultureInfo(productLocal , theCulture);

                var usVideos = Model.DataObject.GetAllVideos_ByCultureInfo(productLocal, new System.Globalization.CultureInfo("en-US"));


                List<VideoDataLight2> compare = usVideos.Except(videos, new VideoDataLight2Comparer()).ToList();


                ObservableCollection<VideoMenuItem> temp = new ObservableCollection<VideoMenuItem>();
                // The empty collection is bound before it is filled, so the view shows each entry
                // as it is added.
                this.VideoCollection = temp;


                // Invoke returns once the async lambda reaches its first pending await, so this
                // method returns before the list is complete, and the catch below only covers the
                // synchronous part. The awaits inside resume on the dispatcher, so Add runs on the
                // UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(async () =>
                {
                    foreach (var data in videos)
                    {
                        VideoMenuItem v = await GetVideoMenuItem(data);
                        // Videos whose entry failed to build are left out.
                        if (v != null)
                        {
                            temp.Add(v);
                        }
                    }

                    foreach (var data in compare)
                    {
                        VideoMenuItem v = await GetVideoMenuItem(data);
                        if (v != null)
                        {
                            temp.Add(v);
                        }
                    }

                    Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel InitialVideos count " + VideoCollection.Count.ToString());

                });



            }


            catch(Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel InitialVideos " + ex.ToString());
            }


        }


    }

    public class VideoMenuItem : IXVEVO.Omen.Core.UI.Common.Models.MenuItem
    {
 
        /// <summary>
        /// Each set works out the flags again: an empty path or a missing file means not ready with
        /// no preview, and an existing file means ready with a preview.
        /// </summary>
        public override string MenuImage
        {
            get => _menuImage;
            set
            {

                SetProperty(ref _menuImage, value);
                if (string.IsNullOrEmpty(_menuImage))
                {
                    IsImageReady = false;
                    NoPreviewImg = true;
                }
                else
                {
                    if (System.IO.File.Exists(_menuImage))
                    {
                        IsImageReady = true;
                        NoPreviewImg = false;
                    }

                    else
                    {
                        IsImageReady = false;
                        NoPreviewImg = true;
                    }
                }

                
            }
        } 

        private string _menuImage;
        /// <summary>
        /// A plain field, so changing it raises no property notification.
        /// </summary>
        public bool IsImageReady = false;

        private string _imgurl;
        public string ImgUrl
        {
            get
            {

                // An empty value is replaced on read by the hqdefault thumbnail URL built from
                // Data.YTID and kept in the field, so Data must be set before the first read.
                if (string.IsNullOrEmpty(_imgurl))
                {
                    _imgurl = "https://i.ytimg.com/vi/" + Data.YTID + "/hqdefault.jpg";
                }

                return _imgurl;
            }
            set => SetProperty(ref _imgurl, value);

        }


        public bool _noPreviewImg = false;
        public bool NoPreviewImg
        {
            get => _noPreviewImg;
            set 
            { 
                SetProperty(ref _noPreviewImg, value);
            }
        }


        public VideoDataLight2 Data { get; set; }

        public string SavePath { get; set; }

        /// <summary>
        /// Starts the url with shell execution, which hands web links to the default browser. The
        /// analytics hit for Data.CID sits in its own try and is not awaited, so it is sent even
        /// when starting the link failed.
        /// </summary>
        public void OpenWebLink(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel OpenWebLink Fail url = IsNullOrEmpty.");
            }

            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel OpenWebLink Success url = " + url + ".");
            }
            catch(Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel OpenWebLink Fail url = " + url + ".    "+ ex.ToString());
            }


            try
            {
                if (Data != null)
                {
                    SupportAnalytics.EventHit_VideoClickAnalytics(Data.CID).ConfigureAwait(false);
                }
            }
            catch(Exception ex)
            {
                Core.Common.Utilities.OMENEventSource.Log.Info("SupportInfo VideoControlViewModel SendGA Fail " + ex.ToString());
            }

        }

    }



}
