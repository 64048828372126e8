/*
 * Runs the gallery's background side and keeps its image metadata cache fresh. Initial resets
 * registry config, subscribes to network-change events, then on a worker task starts a periodic
 * timer, works out from a stored key whether this is a first background launch, and starts a pipe
 * server for UI launch messages. Timer ticks, network recovery and UI messages all end in
 * UpdateGalleryCacheV2, which refreshes on another task under a named mutex. Two first-launch
 * flags and a UI launch counter, shared by these paths, skip redundant refreshes just after a
 * first launch.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using System;
using System.Timers;

namespace IXVEVO.Omen.Features.Services.Gallery.Background
{
    public class Entry: BaseEntry
    {
        private static readonly string Classname = typeof(Entry).Name;

        #region -- private members --
        internal ImageGalleryBgRegHelper _imageGalleryBgRegHelper = null;
        internal ImageGalleryStore _imageGalleryStore = null;
        internal SecurePipeServerV2 _pipeServerUILaunch = null;
        internal Timer _updateTimer = null;
        /// <summary>
        /// Copied from _bFirstBGLaunch in Initial; together with _nUILaunchTimes it lets one UI
        /// message after a first launch pass without a refresh.
        /// </summary>
        internal bool _bFirstLaunch = false;
        /// <summary>
        /// True when no "GLOBAL" last evaluated key existed at startup; it forces the first refresh
        /// and is cleared once that refresh finishes under the mutex.
        /// </summary>
        internal bool _bFirstBGLaunch = false;
        internal int _nUILaunchTimes = 0;
        internal ImageLastUpdatedUtil _imageLastUpdatedUtil = null;
        #endregion
        #region -- public properties --
        /// <summary>
        /// Created lazily on first get; the setter allows another instance to be put in place.
        /// </summary>
        public ImageGalleryStore ImageGalleryStoreAccess
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }
                return _imageGalleryStore;
            }
            set
            {
                _imageGalleryStore = value;
            }
        }
        public ImageGalleryBgRegHelper ImageGalleryRegHelper
        {
            get
            {
                if (_imageGalleryBgRegHelper == null)
                {
                    _imageGalleryBgRegHelper = new ImageGalleryBgRegHelper();
                }
                return _imageGalleryBgRegHelper;
            }
            set
            {
                _imageGalleryBgRegHelper = value;
            }
        }
        public ImageLastUpdatedUtil ImageGalleryLastUpdatedUtil
        {
            get
            {
                if (_imageLastUpdatedUtil == null)
                {
                    _imageLastUpdatedUtil = new ImageLastUpdatedUtil(false);
                }
                return _imageLastUpdatedUtil;
            }
            set
            {
                _imageLastUpdatedUtil = value;
            }
        }
        internal virtual void StartGalleryPipeServer()
        {
            // Each message received on this pipe is handed to ReceiveUILaunchMessage.
            _pipeServerUILaunch = new SecurePipeServerV2("IXVEVO.Omen.Background.ImageGalleryStrUILaunch",
                   ReceiveUILaunchMessage,false,3);           
            _pipeServerUILaunch.StartServer();     
        }


        internal void HandleNetworkStatusChanged()
        {
            if (Networking.IsInternetAvailable)
            {
                // A null timer means StartTimer found no positive refresh rate earlier, so it is
                // retried once the network is back.
                if (_updateTimer == null)
                {
                    StartTimer();
                }
                UpdateGalleryCacheV2();
            }
        }
        /// <summary>
        /// Example: on a first launch the forced refresh clears _bFirstBGLaunch, the first UI
        /// message then only sets the counter to 1, and the second triggers a refresh. A message
        /// arriving before that forced refresh ends clears _bFirstLaunch instead, so the next
        /// message refreshes.
        /// </summary>
        internal void ReceiveUILaunchMessage(Object Msg)
        {
            //If BG launch the first time, don't need to check if cache need update when receive msg from UI
            if (_bFirstBGLaunch == true) 
            {
                _bFirstLaunch = false;
                return;
            }
            if (_nUILaunchTimes == 0 && _bFirstLaunch == true)
            {
                _nUILaunchTimes = 1;
                return;
            }
            UpdateGalleryCacheV2();
           
        }
        #endregion
        #region -- public methods --

        /// <summary>
        /// For example, 5 minutes gives 300000 milliseconds.
        /// </summary>
        public static int ConvertMinutesToMilliseconds(int minutes)
        {
            TimeSpan timeSpan = TimeSpan.FromMinutes(minutes);
            return (int)timeSpan.TotalMilliseconds;
        }

        public virtual void StartTimer()
        {
            int nRefreshRate = ImageGalleryStoreAccess.GetRefreshRate();
           
            // Only a positive rate starts a timer; otherwise _updateTimer stays null.
            if (nRefreshRate > 0 && nRefreshRate <= Int32.MaxValue)
            {
                _updateTimer = new Timer(ConvertMinutesToMilliseconds(nRefreshRate));
                _updateTimer.Elapsed += UpdateTimerEventhandler;
                // With AutoReset the timer fires again every period instead of once.
                _updateTimer.AutoReset = true;
                _updateTimer.Enabled = true;
                _updateTimer.Start();
            }
        }
        /// <summary>
        /// Returns base.Initial() at once without waiting for the startup task.
        /// </summary>
        public override bool Initial()
        {
            ImageGalleryConfig.ResetGalleryConfigInRegistry();
            EventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(HandleNetworkStatusChanged);
            System.Threading.Tasks.Task.Run(() =>
            {
                StartTimer();   
                
                string lastEvaKey = ImageGalleryRegHelper.GetLastEvaluatedKey("GLOBAL");
                // An empty or missing key marks this as the first background launch.
                _bFirstBGLaunch = string.IsNullOrEmpty(lastEvaKey);
                _bFirstLaunch = _bFirstBGLaunch;
                if (_bFirstBGLaunch == true)
                {
                    UpdateGalleryCacheV2();
                }
                // The pipe server starts after the flags are set, so UI messages see the
                // first-launch state.
                StartGalleryPipeServer();                
            }).ConfigureAwait(false);
            return base.Initial();
        }

        internal virtual void UpdateTimerEventhandler(Object source, ElapsedEventArgs e)
        {
            UpdateGalleryCacheV2();
        }
        internal virtual void UpdateGalleryCacheV2()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                bool createdNew;
                // The mutex is requested as initially owned; createdNew is false when a mutex with
                // this name already exists, and then the refresh is skipped rather than waited on.
                using (System.Threading.Mutex dataMutex = new System.Threading.Mutex(true, ImageGalleryConstants.GALLERY_MUTEX_GUID, out createdNew))
                {
                    if (createdNew == true)
                    {
                        bool bForceRefresh = false;
                        // Only a first background launch forces the metadata refresh.
                        if (_bFirstBGLaunch == true)
                        {
                            bForceRefresh = true;
                        }
                        ImageGalleryLastUpdatedUtil.UpdateAllImageMetadata(bForceRefresh, false, false);
                        if (_bFirstBGLaunch == true)
                        {
                            _bFirstBGLaunch = false;
                        }
                        // Released before the using block disposes the mutex.
                        dataMutex.ReleaseMutex();
                    }
                }
            }).ConfigureAwait(false);
        }
        #endregion
    }
}
